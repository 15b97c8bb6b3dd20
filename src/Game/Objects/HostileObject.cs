/*
 * Models a destructible enemy body that bullets push, spin and damage, with a health gauge, a hit
 * tint, status effects, position locking and death rewards. Unity's Awake and Start set health and
 * cache the rigid body, sprites and colors. Update and FixedUpdate forward to the virtual onUpdate
 * and onFixedUpdate only while GameControl reports play. A hit enters through onHitBy, which
 * builds a per-hit HostileObjectTemperedProperty adjusted by each status effect, applies velocity
 * and spin, and passes floored damage to getDamaged. getDamaged lowers _health, refreshes the
 * gauge and tint, and on the killing hit runs the virtual onDestroyed chain, which subclasses
 * extend to split, spawn or boost.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ELNOVO.Manager;
using Game.Weaponry;
using Game.Boosts;
using Game.FX;
using Game.UI;
using Game.Objects;
using Game.Objects.StatusEffect;

namespace Game.Objects
{
    public class HostileObject : MonoBehaviour
    {
        #region editor properties
        public int typeID = -1;
        public int categoryID = -1;
        public GameObject originPrefab;
        [Tooltip("If this object uses child game object to display the image itself, set it here")]public GameObject childImageObject;
        public bool displayMaxHealth;
        public float maxHealth = 30f;
        /// <summary>
        /// Subtracted from each hit after the ratio resist; onHitBy clamps the result.
        /// </summary>
        public float damageFixedResist = 0f;
        /// <summary>
        /// Fraction of incoming damage removed before the fixed resist. At 0.99 or more it also
        /// changes what setMaxHealth sends to the gauge.
        /// </summary>
        public float damageRatioResist = 0f;
        /// <summary>
        /// Per-axis scale on the velocity change a hit imposes. 1 makes the body take the bullet's
        /// modified velocity on that axis, and 0 leaves that axis unchanged.
        /// </summary>
        public Vector2 forceMultiplier = new Vector2(1f,1f);
        /// <summary>
        /// Spin from hits is scaled by one minus this value, so the default of 1 gives hits no
        /// spin.
        /// </summary>
        public float rotationResist = 1f;
        public float damageToBullet = 1f;
        /// <summary>
        /// Chance in 0..1 that addStatusEffect rejects a new effect.
        /// </summary>
        [Range(0f,1f)] public float statusEffectResist = 0f;
        public float initialAngularVelocityMin = -100f;
        public float initialAngularVelocityMax = 100f;
        [Tooltip("Bonus score awarded on kill")] public float scoreBonus = 0f;
        public int rewardCoins = 1;
        public GameObject statusFXContainer;
        public GameObject destroyFX;
        [Tooltip("destroyFX is conserved for backward compatibility")] public GameObject[] destroyFXRandom;
        [HeaderAttribute("FX and UI settings")]
        public string onHitSFX = "hit2";
        public string onDeathSFX = "hit";
        public GameObject healthTextContainer;
        public UILabel healthText;
        public ObjectHealthDisplay healthCounter;
        public float statusFXScale = 1f;
        public float autoHealthCounterOffset = -20f;
        /// <summary>
        /// Base of this object's NGUI depth band; its widgets get depthID * DEPTH_MULTIPLIER plus
        /// an index.
        /// </summary>
        [HideInInspector]public int depthID = 0;
        public GameObject outOfScreenIndicator;
        /// <summary>
        /// World y above which the off-screen indicator is shown.
        /// </summary>
        public float outOfScreenIndicatorThreshold = 33f;
        /// <summary>
        /// World y that the indicator is pinned to while it is shown.
        /// </summary>
        public float outOfScreenIndicatorDisplayLevel = 30f;
        /// <summary>
        /// Lets onFixedUpdate keep running while the rigid body sleeps, which also keeps status
        /// effects and the invulnerability countdown moving.
        /// </summary>
        public bool forceUpdateWhileSleeping = false;
        public float healthDisplayDuration = 0.7f;
        /// <summary>
        /// Counts down in onFixedUpdate, and nothing here resets it. It therefore works as a grace
        /// period after spawning, during which hits move the body but deal no damage. It only ticks
        /// while the body is awake or forceUpdateWhileSleeping is set.
        /// </summary>
        public float invulnerabilityDuration = 0.2f;
        [HeaderAttribute("Health increment reatio per wave level diff")]
        public float healthIncrementRatio = 0.1f;
        [HeaderAttribute("Bullets awarded on kill")]
        public int bulletBonusOnKill = 0;
        /// <summary>
        /// Added to the killing bullet's own ratio before getDamaged refills the turret.
        /// </summary>
        public float bulletBonusRatioOnKill = 0.08f;
        #endregion

        #region properties
        /// <summary>
        /// Next free index within the depth band. rearrangeNGUIWidgets sets it and addNGUIWidgets
        /// advances it.
        /// </summary>
        protected int _nextDepthIndex = 0;
        protected float _health = 10;
        /// <summary>
        /// Seconds left to show the health gauge after a damaging hit; onUpdate counts it down and
        /// the gauge is hidden at zero.
        /// </summary>
        protected float _healthDisplayTime = 0;
        protected bool _isPositionLocked = false;
        /// <summary>
        /// Constraints to restore when a position lock is released.
        /// </summary>
        protected RigidbodyConstraints2D _physicalConstraints;
        /// <summary>
        /// Object that placed the current lock. Only it can release the lock, or anyone when it is
        /// null.
        /// </summary>
        protected GameObject _positionLockedBy;
        protected Rigidbody2D _mainRigidBody;
        protected List<HostileObjectStatusEffect> _statusEffects;
        /// <summary>
        /// Parallel lists built in Start: each sprite, its starting color, and its running tint
        /// tween, which is null until the sprite is first tinted.
        /// </summary>
        protected List<UISprite> _initialSprites;
        protected List<Color> _initialSpriteColors;
        protected static readonly Color TINT_COLOR = Color.red;
        protected List<Tweener> _colorTintTweeners;
        protected const float TINT_DURATION = 0.5f;

        public const int DEPTH_MULTIPLIER = 100;
        #endregion

        #region unity callbacks
        /// <summary>
        /// Sets _health to the inspector maximum; _statusEffects is created here, before any
        /// FixedUpdate can read it.
        /// </summary>
        protected virtual void Awake(){
            setMaxHealth(maxHealth);
            updateHealth();
            _statusEffects = new List<HostileObjectStatusEffect>();
        }
        protected virtual void Start(){
            // The label is switched off and dropped, so healthCounter is the only health display
            // this class drives.
            if(healthText != null){
                healthText.gameObject.SetActive(false);
                healthText = null;
            }
            _mainRigidBody = gameObject.GetComponent<Rigidbody2D>();
            if(_mainRigidBody != null){
                // Each object starts with a random spin between the two inspector bounds.
                _mainRigidBody.angularVelocity = UnityEngine.Random.Range(initialAngularVelocityMin,initialAngularVelocityMax);
                // Captures the authored constraints so unlockPosition can restore them.
                _physicalConstraints = _mainRigidBody.constraints;
            }
            if(outOfScreenIndicator != null && outOfScreenIndicator.activeSelf){
                outOfScreenIndicator.SetActive(false);
            }
            // Collects the sprites on this object plus, if set, every sprite under
            // childImageObject; these are what addTintColor flashes.
            _initialSprites = gameObject.GetComponents<UISprite>().ToList();
            if(childImageObject != null){
                var childSprites = childImageObject.GetComponentsInChildren<UISprite>().ToList();
                _initialSprites = _initialSprites.Concat(childSprites).ToList();
            }
            _initialSpriteColors = new List<Color>();
            _colorTintTweeners = new List<Tweener>();
            foreach(var s in _initialSprites){
                _initialSpriteColors.Add(s.color);
                // A null slot per sprite keeps _colorTintTweeners index-aligned with
                // _initialSprites.
                _colorTintTweeners.Add(null);
            }
        }
        #endregion

        #region external interfaces
        /// <summary>
        /// Creates the gauge only once, as an NGUI child of healthTextContainer or of this object;
        /// later calls only update the challenge-target flag. The gauge is placed below the widget
        /// bounds by autoHealthCounterOffset: with a bounds center y of 0, extents y of 50 and the
        /// default offset of -20, it sits at y -70.
        /// </summary>
        public void registerHealthGauge(GameObject _gaugePrefab, bool _isChallengeTarget = false){
            if(healthCounter == null && _gaugePrefab != null){
                GameObject parent = gameObject;
                if(healthTextContainer != null){
                    parent = healthTextContainer;
                }
                GameObject counter = NGUITools.AddChild(parent,_gaugePrefab);
                healthCounter = counter.GetComponent<ObjectHealthDisplay>();
                healthCounter.setChallengeTargetDisplay(_isChallengeTarget);
                var bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
                counter.transform.localPosition = new Vector3(0,bounds.center.y - bounds.extents.y + autoHealthCounterOffset,0);
            }else if(healthCounter != null){
                healthCounter.setChallengeTargetDisplay(_isChallengeTarget);
            }
        }
        
        public virtual void applyDifficulty(int _waveDifference = 0){
            // Scales from the current maxHealth, rounds up, then heals fully. maxHealth 30, a wave
            // difference of 5 and ratio 0.1 give 30 * 1.5 = 45. Each call compounds on the
            // previous result.
            float newHealth = Mathf.CeilToInt(maxHealth * (1 + _waveDifference * healthIncrementRatio));
            setMaxHealth(newHealth);
        }
        protected void Update(){
            if(GameControl.isPlayingGame()){
                onUpdate();
            }
        }
        protected virtual void onUpdate(){
            _healthDisplayTime-=Time.deltaTime;
            // When the display timer runs out, updateHealth hides the gauge.
            if(_healthDisplayTime <= 0){
                updateHealth();
            }
            // Keeps the gauge container upright while the body spins, whenever the indicator is
            // active or the gauge is being shown.
            if(outOfScreenIndicator != null && outOfScreenIndicator.activeSelf || _healthDisplayTime > 0){
                if(healthTextContainer != null){
                    healthTextContainer.transform.rotation = Quaternion.identity;
                }
            }
            // Above the threshold, the indicator follows the object's x at the fixed height
            // outOfScreenIndicatorDisplayLevel.
            if(transform.position.y > outOfScreenIndicatorThreshold ){
                if(outOfScreenIndicator != null){
                    if(!outOfScreenIndicator.activeSelf){
                        outOfScreenIndicator.SetActive(true);
                    }
                    var pos = outOfScreenIndicator.transform.position;
                    pos.x = transform.position.x;
                    pos.y = outOfScreenIndicatorDisplayLevel;
                    outOfScreenIndicator.transform.position = pos;
                }
            }else if(outOfScreenIndicator != null && outOfScreenIndicator.activeSelf){
                outOfScreenIndicator.SetActive(false);
            }
        }
        protected void FixedUpdate(){
            if(GameControl.isPlayingGame() && _mainRigidBody != null){
                // A sleeping body skips physics-step work unless forceUpdateWhileSleeping is set.
                if(forceUpdateWhileSleeping || !_mainRigidBody.IsSleeping()){
                    onFixedUpdate();
                }
            }
        }
        protected virtual void onFixedUpdate(){
            invulnerabilityDuration -= Time.fixedDeltaTime;
            // Status effects tick only while the object is alive.
            if(_health > 0){
                checkForStatusEffects();
            }
        }
        protected void checkForStatusEffects(){
            int N = _statusEffects.Count;
            // Walks backwards so RemoveAt does not shift an unvisited effect into the current
            // index. A worn-out effect gets onWornOut before it is dropped.
            for(int i=N-1;i>=0;i--){
                _statusEffects[i].onFixedUpdate(this);
                if(_statusEffects[i].isWornOut()){
                    _statusEffects[i].onWornOut(this);
                    _statusEffects.RemoveAt(i);
                }
            }
        }
        public bool hasStatusEffect(){
            return _statusEffects.Count > 0;
        }

        /// <summary>
        /// With _healUp false, current health is kept even if it now exceeds the new maximum.
        /// </summary>
        public void setMaxHealth(float _maxHealth, bool _healUp = true){
            maxHealth = _maxHealth;
            if(_healUp){
                _health = maxHealth;
            }
            if(healthCounter != null){
                // The gauge gets the real maximum only when ratio resist is at least 0.99 and the
                // maximum is 10 or less; any other object passes 1.
                if(damageRatioResist >= 0.99 && _maxHealth <= 10){
                    healthCounter.setMaxHealth(_maxHealth);
                }else{
                    healthCounter.setMaxHealth(1);
                }
            }
            updateHealth();
        }
        /// <summary>
        /// Shows current and max health on the gauge while the display timer runs, otherwise hides
        /// it.
        /// </summary>
        protected void updateHealth(){
            if(healthText != null){
                healthText.gameObject.SetActive(false);
                healthText = null;
            }
            if(healthCounter != null){
                if(_healthDisplayTime > 0){
                    healthCounter.showHealth(_health,maxHealth);
                    if(healthTextContainer != null){
                        healthTextContainer.transform.rotation = Quaternion.identity;
                    }
                }else{
                    healthCounter.hide();
                }
            }
            
        }
        public virtual void onHitBy(Bullet _b, Rigidbody2D _targetBody, Vector2 _modifiedVelocity, float _damage, float _damageMultiplier = 1f){
            // Objects already at zero health ignore hits entirely.
            if(_health > 0){
                // The velocity change is the gap between the bullet-modified velocity and the
                // current one, scaled per axis by the tempered forceMultiplier. With (0.5, 1), a
                // horizontal gap of 4 adds only 2.
                var diffVel = _modifiedVelocity - _targetBody.velocity;
                HostileObjectTemperedProperty r_prop = getModifiedProperty(_damageMultiplier);
                diffVel.Scale(r_prop.forceMultiplier);
                _targetBody.velocity = _targetBody.velocity + diffVel;
                // Spin grows with damage and logarithmically with the horizontal push, and its
                // sign opposes diffVel.x.
                _targetBody.angularVelocity += (1-r_prop.rotationResist) * _damage * (diffVel.x > 0 ? -2: 2) * Mathf.Log(Mathf.Abs(diffVel.x) + 1);
                // Damage after resistances: 10 damage with ratio resist 0.2 and fixed resist 3
                // gives 10 * 0.8 - 3 = 5.
                var damageClamped =  _damage * (1-r_prop.damageRatioResist) - r_prop.damageFixedResist;
                // Negative results become 0, and any positive result below 1 is raised to 1 before
                // the multiplier.
                if(damageClamped <= 0){
                    damageClamped = 0;
                }else if(damageClamped < 1){
                    damageClamped = 1;
                }
                // The multiplier is applied after clamping and the result is floored. 5 * 1.5 =
                // 7.5 becomes 7, while 1 * 0.5 floors to 0.
                damageClamped *= r_prop.damageMultiplier;
                damageClamped = Mathf.Floor(damageClamped);
                // During invulnerability the body is still pushed, but no damage, unlock or hit
                // report happens.
                if(invulnerabilityDuration <= 0){
                    // The reported damage is capped at remaining health, while getDamaged receives
                    // the uncapped value.
                    float realDamage = damageClamped > _health ? _health : damageClamped;
                    bool isKilled = getDamaged(_b,damageClamped);
                    if(realDamage > 0){
                        // Passing the stored locker satisfies unlockPosition's owner check, so any
                        // damaging hit frees a locked body.
                        unlockPosition(_positionLockedBy);
                    }
                    GameControl.onHit(_b,this,realDamage,isKilled,true);
                }
                
            }
        }
        /// <summary>
        /// Starts from a copy of this object's values and lets every status effect adjust it in
        /// list order, leaving the object's own fields untouched.
        /// </summary>
        protected HostileObjectTemperedProperty getModifiedProperty(float _damageMultiplier = 1f){
            var t_pro = new HostileObjectTemperedProperty(this,_damageMultiplier);
            int N = _statusEffects.Count;
            for(int i=0;i<N;i++){
                _statusEffects[i].temperProperty(this,t_pro);
            }
            return t_pro;
        }
        /// <summary>
        /// _health may go below zero. A kill is reported only on the hit that crosses from above
        /// zero, so later hits on a dead object return false and repeat no rewards.
        /// </summary>
        public virtual bool getDamaged(Bullet _b, float _damage, bool _isPhysical = true){
            var _isAlive = (_health > 0);
            var realDamage = _damage > _health ? _health : _damage;
            _health -= _damage;
            // realDamage is positive only when health was above zero, so hits on a dead object do
            // not reopen the gauge.
            if(realDamage > 0){
                _healthDisplayTime = healthDisplayDuration;
                updateHealth();
            }
            bool _isKilled = _isAlive && _health <= 0;
            if(_isKilled){
                onDestroyed();
                // The turret refill combines the killing bullet's bonus, if there is a bullet,
                // with this object's own bonus.
                int bulletBonus = (_b == null ? 0 : _b.bulletBonusOnKill) + bulletBonusOnKill;
                float bulletBonusRatio = (_b == null ? 0 : _b.bulletBonusRatioOnKill) + bulletBonusRatioOnKill;
                TurretManager.Inst.fillBulletByRatio(bulletBonus,bulletBonusRatio,false);
            }else{
                // Surviving hits flash the sprites; the hit sound plays only for physical damage.
                if(_damage > 0){
                    addTintColor();
                    if(_isPhysical) {
                        playHitSFX();
                    }
                }
            }
            return _isKilled;
        }
        
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so overrides that call this first
        /// can still read transform.position afterwards.
        /// </summary>
        protected virtual void onDestroyed(){
            showDestroyGFX();
            playDeathSFX();
            addRewardCoin();
            Destroy(gameObject);
        }
        /// <summary>
        /// Removes the object with its destroy FX, but without the death sound or coins.
        /// </summary>
        public virtual void forceDestroy(){
            showDestroyGFX();
            Destroy(gameObject);
        }
        protected virtual void showDestroyGFX(){
            addGFX(destroyFX);
            // A random entry from destroyFXRandom is added on top of destroyFX.
            if(destroyFXRandom!=null && destroyFXRandom.Length > 0){
                addGFX(destroyFXRandom[UnityEngine.Random.Range(0,destroyFXRandom.Length)]);
            }
        }
        protected virtual void addGFX(GameObject _prefab){
            if(_prefab != null){
                // Prefabs containing a UISprite go to the NGUI FX container and others to the
                // plain one, both at this object's position.
                var uiComponent = _prefab.GetComponentInChildren<UISprite>();
                if(uiComponent != null){
                    NGUIFXContainer.instantiate(_prefab,transform.position);
                }else{
                    VanillaFXConatiner.instantiate(_prefab,transform.position);
                }
            }
        }
        public void setOriginPrefab(GameObject _prefab){
            originPrefab = _prefab;
        }
        public void lockPosition(GameObject _source = null){
            if(_mainRigidBody != null){
                // A second lock keeps the constraints saved by the first.
                if(!_isPositionLocked){
                    _physicalConstraints = _mainRigidBody.constraints;
                }
                _mainRigidBody.constraints = RigidbodyConstraints2D.FreezePosition;
                _positionLockedBy = _source;
                _isPositionLocked = true;
            }
        }
        /// <summary>
        /// A lock with no recorded owner can be released by anyone; otherwise only the same source
        /// can release it. A second lock replaces the owner.
        /// </summary>
        public void unlockPosition(GameObject _source = null){
            if(_isPositionLocked && _mainRigidBody != null){
                if(_positionLockedBy == null || _positionLockedBy == _source){
                    _mainRigidBody.constraints = _physicalConstraints;
                    _isPositionLocked = false;
                }
            }
        }
        /// <summary>
        /// Uses statusFXContainer, or this object itself only when _addAnyway is set, and returns
        /// null when neither applies. Prefabs with an NGUI widget are parented through NGUITools
        /// and given depths in this object's band, either above the existing widgets or, with
        /// _addToBottom, beneath them.
        /// </summary>
        public GameObject addFX(GameObject _fxPrefab, bool _addAnyway = false, bool _addToBottom = false){
            GameObject fxContainer = statusFXContainer;
            if(fxContainer == null && _addAnyway){
                fxContainer = gameObject;
            }
            if(fxContainer != null){
                GameObject fx;
                var fxWidget = _fxPrefab.GetComponentInChildren<UIWidget>();
                if(fxWidget != null){    
                    fx = NGUITools.AddChild(fxContainer,_fxPrefab);
                    if(_addToBottom){
                        addNGUIWidgetsToBottom(fx);
                    }else{
                        addNGUIWidgets(fx);
                    }
                    if(statusFXScale != 1){
                        fx.transform.localScale = new Vector3(statusFXScale,statusFXScale,1);
                    }
                    return fx;
                }else{
                    // Non-NGUI prefabs keep their local transform under the container because
                    // worldPositionStays is false.
                    fx = UnityEngine.Object.Instantiate(_fxPrefab);
                    fx.transform.SetParent(fxContainer.transform,false);
                    if(statusFXScale != 1){
                        fx.transform.localScale = new Vector3(statusFXScale,statusFXScale,1);
                    }
                    return fx;
                }
            }
            return null;
        }
        public void addStatusEffect(HostileObjectStatusEffect _s){
            // An effect passes the roll with a probability of about 1 - statusEffectResist, and a
            // resist of 1 rejects every effect. onApplied runs only for accepted effects.
            if(UnityEngine.Random.Range(0f,1f) > statusEffectResist){
                _statusEffects.Add(_s);
                _s.onApplied(this);
            }
        }
        /// <summary>
        /// Returns the first effect whose runtime type equals _t exactly; subclasses of _t do not
        /// match.
        /// </summary>
        public HostileObjectStatusEffect lookForStatusEffect(Type _t){
            int N = _statusEffects.Count;
            for(int i=0;i<N;i++){
                if(_statusEffects[i].GetType() == _t){
                    return _statusEffects[i];
                }
            }
            return null;
        }

        #endregion

        #region utility
        /// <summary>
        /// Sorts every widget under this object, inactive ones included, by current depth and
        /// renumbers them densely. depthID 3 with four widgets yields depths 300 to 303 and a
        /// _nextDepthIndex of 4.
        /// </summary>
        public void rearrangeNGUIWidgets(){
            var markers = gameObject.GetComponentsInChildren<UIWidget>(true);
            Array.Sort(markers,DepthComparer.Instance);
            int N = markers.Length;
            for(int i=0;i<N;i++){
                markers[i].depth = depthID * DEPTH_MULTIPLIER + i;
            }
            _nextDepthIndex = N;
        }
        /// <summary>
        /// Numbers the new widgets after those already placed, then advances _nextDepthIndex by
        /// their count.
        /// </summary>
        protected void addNGUIWidgets(GameObject _o){
            var markers = _o.gameObject.GetComponentsInChildren<UIWidget>(true);
            Array.Sort(markers,DepthComparer.Instance);
            int N = markers.Length;
            for(int i=0;i<N;i++){
                markers[i].depth = depthID * DEPTH_MULTIPLIER + i + _nextDepthIndex;
            }
            _nextDepthIndex += N;
        }

        /// <summary>
        /// New widgets are first put in the band below this object's, so the following full sort
        /// orders them before every existing widget. With depthID 3 they start at 200, then end at
        /// 300 upward, with the old widgets shifted above them.
        /// </summary>
        protected void addNGUIWidgetsToBottom(GameObject _o){
            var markers = _o.gameObject.GetComponentsInChildren<UIWidget>(true);
            Array.Sort(markers,DepthComparer.Instance);
            int N = markers.Length;
            for(int i=0;i<N;i++){
                markers[i].depth = (depthID - 1) * DEPTH_MULTIPLIER + i;
            }
            rearrangeNGUIWidgets();
        }
        /// <summary>
        /// Each sprite turns red at once and is tweened back to its recorded color over
        /// TINT_DURATION. Killing the previous tween restarts the fade rather than leaving two
        /// tweens driving one color. This relies on the lists built in Start.
        /// </summary>
        protected void addTintColor(){
            int i = 0;
            int N = _initialSprites.Count;
            for(i=0;i<N;i++){
                UISprite _s = _initialSprites[i];
                _s.color = TINT_COLOR;
                if(_colorTintTweeners[i] != null ){
                    _colorTintTweeners[i].Kill();
                }
                // The target color is read from the list now, so the lambdas only need the
                // captured sprite.
                _colorTintTweeners[i] = DOTween.To(() => _s.color, (c)=>{_s.color = c;}, _initialSpriteColors[i], TINT_DURATION);
            }
        }
        protected virtual void playHitSFX(){
            // An empty sound name disables the sound.
            if(SoundMgr.Inst != null && onHitSFX.Length > 0){
                SoundMgr.Inst.PlaySFX(onHitSFX);
            }
        }
        protected virtual void playDeathSFX(){
            if(SoundMgr.Inst != null && onDeathSFX.Length > 0){
                SoundMgr.Inst.PlaySFX(onDeathSFX);
            }
        }
        protected virtual void addRewardCoin(){
            // The coin reward is doubled while DoubleCoinBoost is on, and the HUD then shows the
            // game's running coin total.
            int realReward = rewardCoins;
            if(DoubleCoinBoost.isEnabled){
                realReward *= 2;
            }
            GameResult.lastGame.addRewardCoin(realReward);
            InGameHUD.updateCoinGainStatus(GameResult.lastGame.rewardCoins);
        }
        #endregion
    }

    /// <summary>
    /// Orders widgets by ascending depth. The lazily created Instance is shared by every sort, and
    /// its setter ignores assignments.
    /// </summary>
    class DepthComparer : IComparer<UIWidget>{
        static DepthComparer _instance;
        public static DepthComparer Instance{
            get {
                if(_instance == null){
                    _instance = new DepthComparer();
                }
                return _instance;
            }
            set {}
        }
        public int Compare(UIWidget x, UIWidget y){
            return x.depth - y.depth;
        }
    }

    #region attach-on components
    /// <summary>
    /// Hook that receives the bullet, the hit object and the damage dealt.
    /// </summary>
    public abstract class HostileObjectOnHitAction : MonoBehaviour{
        public int frequency = 1;
        public abstract void onHitBy(Bullet _b, HostileObject _object, float _dealtDamage);
    }
    /// <summary>
    /// Hook that receives the object being destroyed.
    /// </summary>
    public abstract class HostileObjectOnDeathAction :  MonoBehaviour{
        public int frequency = 1;
        public abstract void onDestroyed(HostileObject _object);
    }
    #endregion

    /// <summary>
    /// Per-hit snapshot of the combat values that status effects may change through temperProperty;
    /// damageMultiplier comes from the caller rather than from the object.
    /// </summary>
    public class HostileObjectTemperedProperty{
        public float damageFixedResist;
        public float damageRatioResist;
        public Vector2 forceMultiplier = new Vector2(1f,1f);
        public float rotationResist = 1f;
        public float damageToBullet = 1f;
        public float damageMultiplier = 1f;
        public HostileObjectTemperedProperty(HostileObject _o, float _damageMultiplier = 1){
            forceMultiplier = new Vector2(_o.forceMultiplier.x,_o.forceMultiplier.y);
            damageFixedResist = _o.damageFixedResist;
            damageRatioResist = _o.damageRatioResist;
            rotationResist = _o.rotationResist;
            damageToBullet = _o.damageToBullet;
            damageMultiplier = _damageMultiplier;
        }
    }
}
