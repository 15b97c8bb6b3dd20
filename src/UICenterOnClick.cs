/*
 * When this object is clicked, it scrolls the parent view to center it. A UICenterOnChild parent
 * handles this if one exists; otherwise a clipped UIPanel springs there. After SetCheck, clicks do
 * nothing.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Click")]
public class UICenterOnClick : MonoBehaviour
{
    private bool bReturn;

    public void SetCheck()
    {
        bReturn = true;
    }

	public void SetCenter()
	{
        if (bReturn)
            return;

		var center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        var panel = NGUITools.FindInParents<UIPanel>(gameObject);

        Debug.Log("center.enabled : " + (center != null && center.enabled));

		if (center != null)
		{
			if (center.enabled)
				center.CenterOn(transform);
		}
        else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            UIScrollView scrollview = panel.GetComponent<UIScrollView>();
            // Negating the object's position in panel space gives the offset that centers it, e.g.
            // local (120, 0) gives (-120, 0).
            Vector3 def = -panel.cachedTransform.InverseTransformPoint(transform.position);

            // Locked axes keep the panel's current position.
            if (!scrollview.canMoveHorizontally)
                def.x = panel.cachedTransform.localPosition.x;
            if (!scrollview.canMoveVertically)
                def.y = panel.cachedTransform.localPosition.y;

            SpringPanel.Begin(panel.cachedGameObject, def, 6f);
        }
	}

	void OnClick() { SetCenter(); }
}
