// Stand-in for the NGUI user-interface library: widgets hold their values, buttons run their onClick
// delegates, tweens interpolate over their duration in the frame loop and then run onFinished.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>A call wired in the inspector: a method by name on a target, with optional arguments.</summary>
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public object[] parameters;
    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters)
    {
        this.target = target; this.methodName = methodName; this.parameters = parameters;
    }
    public void Execute()
    {
        if (target) Messages.Send(target, methodName, parameters ?? Array.Empty<object>());
    }
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList()) d.Execute();
    }
}

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100, height = 100;
    public float alpha { get => color.a; set => color.a = value; }
    public void SetDimensions(int w, int h) { width = w; height = h; }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISpriteData
{
    public string name;
    public int width, height;
}

public abstract class UIBasicSprite : UIWidget { }

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
    /// <summary>The sprite's size in its atlas: host gives each sprite the size of its art.</summary>
    public int atlasWidth = 100, atlasHeight = 100;
    public UISpriteData GetAtlasSprite() => new UISpriteData { name = spriteName, width = atlasWidth, height = atlasHeight };
}

public class UIWidgetContainer : MonoBehaviour { }

/// <summary>A clickable object: OnClick runs the onClick delegates.</summary>
public class UIButton : UIWidgetContainer
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;
    void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIProgressBar : UIWidgetContainer
{
    public float value;
}
public class UISlider : UIProgressBar { }

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f, cellHeight = 200f;
    public bool horizontal = true;
    public int maxPerLine;
    public bool repositionNow;
    public bool hideInactive = true;
    /// <summary>Lays the (active) children out in order, in lines of maxPerLine (0: one line).</summary>
    public void Reposition()
    {
        repositionNow = false;
        int i = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf) continue;
            int along = maxPerLine > 0 ? i % maxPerLine : i, line = maxPerLine > 0 ? i / maxPerLine : 0;
            t.localPosition = horizontal ? new Vector3(cellWidth * along, -cellHeight * line, 0) : new Vector3(cellWidth * line, -cellHeight * along, 0);
            i++;
        }
    }
    void LateUpdate() { if (repositionNow) Reposition(); }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
}

public class UIScrollView : MonoBehaviour
{
    public bool canMoveHorizontally = true, canMoveVertically;
    /// <summary>
    /// Only zeroes the local position, whereas NGUI's ResetPosition places the content from its
    /// bounds against the panel's clipping.
    /// </summary>
    public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

public class UICenterOnChild : MonoBehaviour
{
    /// <summary>No scene carries one: the slot list centres through its clipping panel.</summary>
    public void CenterOn(Transform t) { }
}

public class SpringPanel : MonoBehaviour
{
    /// <summary>Moves the panel to the target; the spring itself is not animated.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        go.transform.localPosition = pos;
        return go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f, delay;
    public bool ignoreTimeScale = true;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] float factor;
    [NonSerialized] float startDelay;
    [NonSerialized] bool forward = true;

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        this.forward = forward;
        startDelay = delay;
        enabled = true;
    }
    public void PlayReverse() => Play(false);
    public void ResetToBeginning() { factor = forward ? 0 : 1; Sample(factor, false); }
    public void Sample(float f, bool isFinished) => OnUpdate(Mathf.Clamp01(f), isFinished);

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (startDelay > 0) { startDelay -= dt; return; }
        float step = duration > 0 ? dt / duration : 1f;
        // The factor moves linearly and only once. NGUI's UITweener also shapes it by its method
        // and animationCurve, and its style can make it loop or ping-pong.
        factor = Mathf.Clamp01(factor + (forward ? step : -step));
        bool done = forward ? factor >= 1f : factor <= 0f;
        Sample(factor, done);
        if (done)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value { get; private set; }
    protected override void OnUpdate(float f, bool fin)
    {
        value = Mathf.Lerp(from, to, f);
        var w = GetComponent<UIWidget>();
        // Only a UIWidget on the same object is faded, whereas NGUI's TweenAlpha works on any
        // UIRect, a UIPanel included.
        if (w != null) w.alpha = value;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f, bool fin) => transform.localScale = Vector3.Lerp(from, to, f);
}

/// <summary>Plays the tweens of a target (and its children) and runs onFinished when they are done.</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren, resetOnPlay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] List<UITweener> playing = new List<UITweener>();

    public void Play(bool forward)
    {
        GameObject go = tweenTarget ? tweenTarget : gameObject;
        // The target is always activated, whereas NGUI's UIPlayTween activates an inactive target
        // only when ifDisabledOnPlay is EnableThenPlay.
        if (!go.activeSelf) go.SetActive(true);
        var tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        playing = tweens.Where(t => t.tweenGroup == tweenGroup).ToList();
        foreach (var t in playing) { t.Play(forward); if (resetOnPlay) t.ResetToBeginning(); }
        if (playing.Count == 0) EventDelegate.Execute(onFinished);
    }

    void Update()
    {
        if (playing.Count > 0 && playing.All(t => !t || !t.enabled))
        {
            playing.Clear();
            EventDelegate.Execute(onFinished);
        }
    }
}

public static class NGUITools
{
    /// <summary>Clones the prefab under the parent with a reset local transform and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
        go.name = prefab.name;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        if (parent != null) go.layer = parent.layer;
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component => go == null ? null : go.GetComponentInParent<T>();

    public static void DestroyChildren(this Transform t)
    {
        foreach (Transform c in t) Object.Destroy(c.gameObject);
    }

}

public static class NGUIMath
{
    /// <summary>The bounds of the widgets under the transform, relative to it.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        var widgets = t.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = default;
        bool first = true;
        foreach (var w in widgets)
        {
            Vector3 c = t.InverseTransformPoint(w.transform.position);
            Vector3 s = Vector3.Scale(w.transform.lossyScale, new Vector3(w.width, w.height, 0));
            Vector3 ts = t.lossyScale;
            // Each widget is taken as centred on its transform. NGUI uses each widget's corners,
            // so a widget whose pivot is not the centre gets different bounds there than here.
            var wb = new Bounds(c, new Vector3(ts.x == 0 ? 0 : s.x / ts.x, ts.y == 0 ? 0 : s.y / ts.y, 0));
            if (first) { b = wb; first = false; } else b.Encapsulate(wb);
        }
        return b;
    }
}
