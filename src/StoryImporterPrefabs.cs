using UnityEngine;

/// <summary>
/// Prefabs StoryImporter instantiates: the first group per imported node type, the *Object group as
/// story objects paired with descriptors.
/// </summary>
public class StoryImporterPrefabs : MonoBehaviour {
    public GameObject trigger;
    public GameObject job;
    public GameObject jobWithEnd;
    public GameObject unit;
    public GameObject quest;
    public GameObject checker;
    public GameObject talkingHead;
    public GameObject mission;
    public GameObject flowFragment;

    public GameObject triggerObject;
    public GameObject jobObject;
    public GameObject jobWithEndObject;
    public GameObject questObject;
    public GameObject checkerObject;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
