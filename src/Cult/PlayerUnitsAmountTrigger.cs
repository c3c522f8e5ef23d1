/*
 * Compares the believer count of either the local player or an enemy player against _amount using
 * a serialized condition. Only when the comparison holds does it fall through to the inherited
 * range check. The player is resolved lazily on first use and cached in _player.
 */
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class PlayerUnitsAmountTrigger : RangeTrigger
    {
        #region Fields
        [SerializeField] private EPlayer _whichPlayer = EPlayer.LocalPlayer;
        [SerializeField] private ECondition _condition = ECondition.LessThan;
        [SerializeField] private int _amount = 0;

        /// <summary>
        /// Filled by the Player property, and null until that property first finds a match.
        /// </summary>
        private Player _player;
        #endregion

        #region Private properties
        private Player Player 
        {
            get 
            {
                if(_player == null)
                {
                    if(_whichPlayer == EPlayer.LocalPlayer)
                    {
                        _player = CGC.i.PlayersControler.localPlayer;
                    }
                    else
                    {
                        // Takes the first listed player that is neither local nor in the neutral
                        // cult; any further such players are ignored. If none match, the cache
                        // stays null and the search repeats on the next read.
                        _player = CGC.i.PlayersControler.players.ToList().Find((player) => player != CGC.i.PlayersControler.localPlayer && player.Cult != Cult.NeutralCult());
                    }
                }
                return _player;
            }
        }
        #endregion

        #region Public methods
        public override void activationCheck()
        {
            bool activate = false;

            // For example, LessThanOrEqual with _amount 0 passes only when the player has no
            // believers. LessThan with the default 0 never passes, because a count is never
            // negative. An enum value outside the five cases leaves activate false.
            switch (_condition)
            {
                case ECondition.LessThan:
                    if (Player.Cult.belivers.Count < _amount)
                    {
                        activate = true;
                    }
                    break;
                case ECondition.LessThanOrEqual:
                    if (Player.Cult.belivers.Count <= _amount)
                    {
                        activate = true;
                    }
                    break;
                case ECondition.Equals:
                    if (Player.Cult.belivers.Count == _amount)
                    {
                        activate = true;
                    }
                    break;
                case ECondition.MoreThanOrEqual:
                    if (Player.Cult.belivers.Count >= _amount)
                    {
                        activate = true;
                    }
                    break;
                case ECondition.MoreThan:
                    if (Player.Cult.belivers.Count > _amount)
                    {
                        activate = true;
                    }
                    break;
            }

            // The local flag only records whether the count condition held. The actual range test
            // is left to the inherited RangeTrigger check.
            if (activate)
            {
                base.activationCheck();
            }
        }
        #endregion

        #region Enums
        private enum EPlayer
        {
            LocalPlayer = 0,
            EnemyPlayer = 1
        }

        private enum ECondition
        {
            LessThan = 0,
            LessThanOrEqual = 1,
            Equals = 2,
            MoreThanOrEqual = 3,
            MoreThan = 4
        }
        #endregion
    }
}
