/*
 * Holds one grid cell's position, grid coordinates and AI values such as threat, gain, force and
 * defence, plus the on-map objects currently in it. At construction it records its bound point and
 * whether any sample point of the cell is walkable. Owner resolves the cell's cult through that
 * bound point. The cell also picks a value by TypeInfo for scorers and tests its visibility
 * against the main camera.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering;

namespace Cult.AI
{
    [Serializable]
    public sealed class MapGridCell : GridCellBase, IPosition
    {
      
        private BoundPoint _boundPoint;
        private Camera _mainCamera;
        private bool _shouldCellCalculateParameters;
        private float _cellSize;

        public MapGridCell(Vector3 position, float size, int x, int y, BoundPoint boundPoint)
            : base(position, size)
        {
            // Starts with room for 20 objects; MapGrid.ClearEntityLists empties the list without
            // replacing it.
            mObjs = new List<OnMapObject>(20);

            this.x = x;
            this.y = y;
            _boundPoint = boundPoint;
            _cellSize = size;
            // Computed once, so walkability is taken from MovementCommander.IsWalkable as it
            // answers when the grid is built.
            _shouldCellCalculateParameters = IsCellCompletelyOutsideOfNavmesh();
        }

        public bool ShouldCellCalculateParameters => _shouldCellCalculateParameters;

        /// <summary>
        /// Returns false only when the center and all four corners are unwalkable, and true when
        /// any one of them is walkable.
        /// </summary>
        private bool IsCellCompletelyOutsideOfNavmesh()
        {
            bool result = true;

            // The corner offsets are half of the cell's size.
            Vector3 A = center + new Vector3(-_cellSize / (2f), 0, _cellSize / (2f));
            Vector3 B = center + new Vector3(_cellSize / (2f), 0, _cellSize / (2f));
            Vector3 C = center + new Vector3(-_cellSize / (2f), 0, -_cellSize / (2f));
            Vector3 D = center + new Vector3(_cellSize / (2f), 0, -_cellSize / (2f));

            if (!MovementCommander.IsWalkable(center) && !MovementCommander.IsWalkable(A) &&
                !MovementCommander.IsWalkable(B) && !MovementCommander.IsWalkable(C) && !MovementCommander.IsWalkable(D))
            {
                result = false;
            }

            return result;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public int x
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float gainToThreatRatio
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public int y
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float threat
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float force
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float gain
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float allyGain
        {
            get;
            set;
        }

        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float enemyUnitsGain
        {
            get;
            set;
        }
        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float defence
        {
            get;
            set;
        }

        public Cult Owner
        {
            get
            {
                // Without a bound point, or with one that lacks a sector, the cell belongs to the
                // neutral cult.
                if (_boundPoint != null && _boundPoint.sector != null)
                {
                    return _boundPoint.Cult;
                }

                return Cult.NeutralCult();
            }
        }
        [FoldoutGroup("Properties")]
        [ShowInInspector]
        public float lastSeen
        {
            get;
            set;
        }

        

        public IList<OnMapObject> mObjs
        {
            get;
        }

        private Camera MainCamera
        {
            get
            {
                // The camera is fetched from CGC.i.mainCamera on first use and again whenever the
                // cached value is null.
                if (_mainCamera == null)
                {
                    _mainCamera = CGC.i.mainCamera;
                }

                return _mainCamera;
            }
        }

        /// <summary>
        /// Maps each TypeInfo value to the matching property; a value outside the enum returns 0.
        /// </summary>
        internal float GetTypeInfo(TypeInfo typeInfo)
        {
            float result = 0.0f;
            if (typeInfo == TypeInfo.Threat)
            {
                result = threat;
            }
            else if (typeInfo == TypeInfo.Gain)
            {
                result = gain;
            }
            else if (typeInfo == TypeInfo.Force)
            {
                result = force;
            }
            else if (typeInfo == TypeInfo.Defence)
            {
                result = defence;
            }
            else if (typeInfo == TypeInfo.AllyGain)
            {
                result = allyGain;
            }
            else if (typeInfo == TypeInfo.EnemyUnitsGain)
            {
                result = enemyUnitsGain;
            }
            return result;
        }

        internal bool IsVisibleOnScreen()
        {
            // Only viewport x and y are tested, each strictly between 0 and 1; depth from the
            // camera is not checked.
            var result = false;
            //here code for frustum calc
            Vector3 screenPos = MainCamera.WorldToViewportPoint(center);
            //dont ask why, dont drill
            if (screenPos.x > 0F && screenPos.x < 1F && screenPos.y > 0F && screenPos.y < 1F)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Position serves the IPosition interface and is the cell center given at construction.
        /// </summary>
        public Vector3 Position => center;

        public enum TypeInfo
        {
            Threat = 0,
            Gain = 1,
            AllyGain = 2,
            EnemyUnitsGain = 3,
            Force = 4,
            Defence = 5
        }

        /// <summary>
        /// Example: allyGain 2, threat 10 and force 4 give 2 * 6 = 12; force above threat makes the
        /// result negative.
        /// </summary>
        public float CounterAttackFactor()
        {
            return allyGain * (threat - force);
        }
        
        }
    }
