/*
 * Describes one stop on a movement path: a point type and the map object it leads to. It saves and
 * loads through ES3 under keys prefixed with SavingID, so the same ID must be set before Load as
 * was used for Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class PathPoint : ISavable
    {
        public EMovementPoint type;
        public OnMapObject target;

        #region ISavable

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// Object references go through SaveGameManager first, then the type under SavingID plus
        /// "type". For example, ID "p3" gives the key "p3type". Load reads them in the same order.
        /// </summary>
        public void Save(ES3File writer)
        {
            SaveGameManager.Instance.SaveAllMapObjectReferencesData(writer,this);
            writer.Save<EMovementPoint>(string.Format("{0}type", SavingID), type);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadAllMapObjectReferencesData(reader, this);
            type = reader.Load<EMovementPoint>(string.Format("{0}type", SavingID));
        }

        #endregion ISavable

        public PathPoint() { }

        /// <summary>
        /// Only the WayPoint type creates a target: a new GameObject with a WayPoint component,
        /// named after the type and placed under the parent at the given position. Any other type
        /// leaves the target unset.
        /// </summary>
        public PathPoint(EMovementPoint type, Transform parent, Vector3 position)
        {
            this.type = type;
            if (type == EMovementPoint.WayPoint)
            {
                target = new GameObject().AddComponent<WayPoint>();
                target.name = type.ToString();
                target.transform.SetParent(parent);
                target.transform.position = position;
            }
        }

        public PathPoint(EMovementPoint type, OnMapObject target)
        {
            this.type = type;
            this.target = target;
        }
    }
}
