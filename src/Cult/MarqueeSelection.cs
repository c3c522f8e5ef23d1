/*
 * Declares the MonoBehaviour part of MarqueeSelection and the state its behaviour half works on.
 * This covers drag positions in screen pixels, the four raycast world corners, the registry of
 * unit transforms, the working and backup squads, and references cached lazily on first use.
 */
using System.Collections.Generic;
using Cult;
using UnityEngine;

namespace Cult
{
    public partial class MarqueeSelection : MonoBehaviour
    {
        public KeyCode AddKeyCode;
        public Color OutlineColor;

        /// <summary>
        /// After a preview pass this is the same list object as ObjectsWhichISetPicked.
        /// </summary>
        public List<OnMapObject> _selectedUnits;

        public List<OnMapObject> enemyUnitsSelected;

        private Squad _currentSquad;
        private MousePointerUIChecker _uiChecker;
        private MouseCamera _mc;
        private Camera _mainCam;
        /// <summary>
        /// On each held frame both this and _upLocation take the current cursor; only
        /// _startDragLocation stays fixed at the press point.
        /// </summary>
        private Vector2 _downLocation;
        private Vector2 _startDragLocation;
        private Vector2 _upLocation;
        private Vector3 _topLeft;
        private Vector3 _topRight;
        private Vector3 _bottomLeft;
        private Vector3 _bottomRight;
        private List<Transform> _unitCornersOnScreen;
        private RaycastHit _hit;
        private Texture2D _whiteTex;
        private GameObject _clickParticle;
        private Vector3 _newPosition;
        /// <summary>
        /// Receives a copy of _currentSquad when it matches the selected squad at the start of a
        /// non-additive preview; cleared when a single unit is committed.
        /// </summary>
        private Squad _backupSquad;
        private bool _mouseButtonObserverReady;
        private OrderGiver _orderGiver;
        private GameMechanicsParameters _gameMechanicsParameters;
        private bool _hasPickedAttackingUnit;
        private Squad _selectedSquad;
    }
}
