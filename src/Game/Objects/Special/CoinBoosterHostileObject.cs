/*
 * Makes an enemy whose death, after the usual rewards, starts a coin boost lasting boostDuration.
 */
using UnityEngine;
using Game.Weaponry;
using Game.Objects;
using Game.Boosts;
namespace Game.Objects.Special{
    public class CoinBoosterHostileObject : HostileObject
    {
        public float boostDuration = 15;
        protected override void onDestroyed(){
            base.onDestroyed();
            GameBoostStates.addCoinBoost(boostDuration);
        }
    }
}
