/*
 * Base for scene objects in a story graph. Each one is paired with a StoryObjectDescriptor whose
 * outs list gives the next descriptors to activate. Subclass instances register with the story
 * controller in Awake. They save and load their primitive fields and map object references through
 * SaveGameManager. Protected validation helpers back inspector checks on reference lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class StoryObject : StoryEntity, ISavable
    {
        public string IDOfDescriptor;
        public StoryObjectDescriptor descriptorOfThisObject;

        public bool canBeSkipped;

        protected bool isMarkedAsFinished;
        protected bool isFinishable;
        List<GameObject> _whatsAfter=new List<GameObject>();
        GameObject _whatsBefore;
        protected bool ListValidation(List<GameObject> list)
        {
            // True only for a non-null, non-empty list with no null entries; for example, an empty
            // list fails, and so does [a, null].
            return list != null && list.Count > 0 && !list.Any(member => member == null);
        }
        protected bool ArrayOMOValidation(OnMapObject[] array) => ListOMOValidation(array.ToList());
       
        protected bool ListOMOValidation(List<OnMapObject> list)
        {
            // Null members are rejected before the gameObject projection, which would otherwise
            // dereference them; the sibling helpers below follow the same pattern for their
            // element types.
            return !list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList());
        }
        protected bool QuestListValidation(List<Quest> list)
        {
            return !list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList());
        }
        protected bool BPListValidation(List<BuildingPlacement> list)
        {
            return !list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList());
        }
        protected bool OnBoolActivatedTriggerListValidation(List<OnBoolActivatedTrigger> list)
        {
            return !list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList());
        }
        protected bool TriggerListValidation(List<Trigger> list)
        {
            return !list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList());
        }
        protected bool RangeTriggerListValidation(List<RangeTrigger> list)
        {
            return !list.Any(member => member == null) && ListValidation(list.Select(member => member.gameObject).ToList());
        }
        public virtual void initiate() { }
        public virtual void activate()
        {
            // With canBeSkipped set, activation does not go on to the following descriptors here.
            if (!canBeSkipped)
            {
                activateNext();
            }
        }

        public virtual void activateNext()
        {
            // Calls activate on each out descriptor in list order; each one may run its own story
            // object or pass on to its own outs in turn.
            for (int i = 0; i < descriptorOfThisObject.outs.Count; i++)
            {
                descriptorOfThisObject.outs[i].activate();
            }
        }


        /// <summary>
        /// The key is the object name followed by the descriptor ID; assignments are ignored.
        /// </summary>
        public string SavingID { get => name + IDOfDescriptor; set { } }

        public List<string> PrimitiveFields { get; }

        public virtual void Save(ES3File writter)
        {
            // An instance of the exact base type saves and loads nothing; only subclasses persist
            // their data.
            if (GetType() != typeof(StoryObject))
            {
                SaveGameManager.Instance.SavePrimitiveData<StoryObject>(writter, this, null);
                SaveGameManager.Instance.SaveAllMapObjectReferencesData<StoryObject>(writter, this);
            }
        }
        public virtual void Load(ES3File reader)
        {
            if (GetType() != typeof(StoryObject))
            {
                SaveGameManager.Instance.LoadPrimitiveData<StoryObject>(reader, this, null);
                SaveGameManager.Instance.LoadAllMapObjectReferencesData<StoryObject>(reader, this);
            }
        }
        protected virtual void Awake()
        {
            if (GetType() != typeof(StoryObject))
            {
                CGC.i.StoryControler.AddStoryObject(this);
            }
        }

    }
}
