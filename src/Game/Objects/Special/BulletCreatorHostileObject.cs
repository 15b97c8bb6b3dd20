/*
 * Makes an enemy that, after the normal death handling, drops a bullet prefab under the turret's
 * object parent, at its own position or a fixed one, and can show an activation effect at the
 * world origin.
 */
using UnityEngine;
using Game.Weaponry;
using Util;
using Game.Objects;
namespace Game.Objects.Special{
    public class BulletCreatorHostileObject : HostileObject
    {
        public Bullet bulletToCreate;
        public bool useFixedBulletPosition;
        public Vector3 fixedBulletPosition;

        [HeaderAttribute("Activateion FX assumes using NGUI, and added to Vector3.zero")]
        public GameObject activationFX;
        protected override void onDestroyed(){
            base.onDestroyed();
            if(bulletToCreate != null){
                 var newBullet = addBulletObject(bulletToCreate);
                // The position is set after parenting, so it is a world position.
                newBullet.transform.position = useFixedBulletPosition ? fixedBulletPosition : transform.position;
            }
            if(activationFX != null){
                Game.FX.NGUIFXContainer.instantiate(activationFX,Vector3.zero);
            }
        }
        /// <summary>
        /// Overridable so subclasses can change how the bullet object is created.
        /// </summary>
        protected virtual GameObject addBulletObject(Bullet _b){
            return NGUITools.AddChild(TurretManager.Inst.objectParent,_b.gameObject);
        }
    }
}
