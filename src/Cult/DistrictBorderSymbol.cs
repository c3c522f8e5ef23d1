/*
 * Recolours a district border marker when its nearest building finishes converting. A neutral
 * owner gets the neutral cult's ally material; any other owner gives its ally material to the
 * local team and its enemy material to everyone else.
 */
using UnityEngine;

namespace Cult
{
    public class DistrictBorderSymbol : AdjustToPlayerColorHandler
    {
        private Renderer _renderer;

        internal override void Initialize()
        {
            _renderer = GetComponent<Renderer>();
            base.Initialize();
        }

        public override void ChangeObjectOnConvertFinish()
        {
            var cultObject = _nearestBuilding.Cult.cultObject;
            if (_nearestBuilding.Cult == Cult.NeutralCult())
            {
                _renderer.material = Cult.NeutralCult().cultObject.districtBorderSymbolAlly;
            }
            else
            {
                _renderer.material = _nearestBuilding.IsLocalPlayerTeam ? cultObject.districtBorderSymbolAlly : cultObject.districtBorderSymbolEnemy;
            }
        }
    }
}
