/*
 * Builds and updates a scene hierarchy of story descriptor and story object GameObjects from an
 * XML story loaded from the Resources asset "Cult", and writes or merges translation CSV files
 * under Application.persistentDataPath. test drives the import: it creates or refreshes one
 * descriptor per XML entity through createOrUpdate, copies matching properties with
 * fillProperties, then wires ins, outs and refs from Connection and References nodes. After that,
 * prepareMissions files story objects under mission transforms and deletes the ones no mission
 * claims. The code relies on fixed sibling indices under transform.parent: child 1 holds
 * descriptors, child 2 holds story objects and child 3 holds missions. When test runs with
 * translations on, text is gathered into missionsData through addMissionsData and written by
 * writeTranslationFile, and injectTranslationDocument later merges a second CSV against that
 * output.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Cult {
    /// <summary>
    /// Needs a StoryImporterPrefabs component on the same GameObject, since every creation path
    /// fetches its prefabs from it with GetComponent.
    /// </summary>
    public class StoryImporter : MonoBehaviour {
        
        /// <summary>
        /// Name of the one mission to import; an empty string makes test and prepareMissions
        /// process every mission, which is why generateTranslations empties it for the duration of
        /// its run.
        /// </summary>
        public string missionName;

        /// <summary>
        /// Translation entries collected for one mission, identified by codeName; the three single
        /// entries are overwritten by later calls, while dialogues and quests grow by one entry per
        /// call.
        /// </summary>
        public class MissionInfo {
            public string codeName;
            public MissionData MissionName;
            public MissionData BriefingMessage;
            public MissionData LoadingScreenMessage;
            public List<MissionData> dialogues = new List<MissionData>();
            public List<MissionData> quests = new List<MissionData>();
        }
        
        /// <summary>
        /// Filled only during translation runs and cleared by generateTranslations before each run,
        /// so entries from earlier runs don't mix in.
        /// </summary>
        List<MissionInfo> missionsData = new List<MissionInfo>();

        /// <summary>
        /// Looks up the MissionInfo with this codeName, creating and appending one if none exists,
        /// then files a MissionData built from the arguments according to type. The search doesn't
        /// stop at the first hit, so the last match would win, but new entries are only added when
        /// no match exists, so this method never creates duplicates itself.
        /// </summary>
        void addMissionsData(string codeName, MissionInfoType type, string id, string value, string comment, float x, float y)
        {
            MissionInfo existingInfo = null;

            for (int i = 0; i < missionsData.Count; i++)
            {
                if (missionsData[i].codeName == codeName)
                {
                    existingInfo = missionsData[i];
                }
            }

            if (existingInfo == null)
            {
                existingInfo = new MissionInfo();
                existingInfo.codeName = codeName;
                missionsData.Add(existingInfo);
            }

            // MissionData is a struct, so each field is assigned before use and the value stored
            // below is a copy.
            MissionData md;
            md.key = id;
            md.value = value;
            md.comment = comment;
            md.x = x;
            md.y = y;

            switch (type)
            {
                case MissionInfoType.BriefingMessage:
                    existingInfo.BriefingMessage = md;
                    break;
                case MissionInfoType.dialogues:
                    existingInfo.dialogues.Add(md);
                    break;
                case MissionInfoType.LoadingScreenMessage:
                    existingInfo.LoadingScreenMessage = md;
                    break;
                case MissionInfoType.MissionName:
                    existingInfo.MissionName = md;
                    break;
                case MissionInfoType.quests:
                    existingInfo.quests.Add(md);
                    break;
                default:
                    break;
            }
        }    
        
        /// <summary>
        /// Walks the XML subtree depth-first until it reaches a node named Properties. Then, for
        /// each public field of the descriptor's runtime type, it assigns the value of every child
        /// whose Name attribute equals the field name. Children of a Properties node are not
        /// searched further, and every such child must carry a Name attribute. Non-Boolean values
        /// are assigned as strings, so a matching field of another type makes FieldInfo.SetValue
        /// throw.
        /// </summary>
        void fillProperties(XmlNode description, StoryObjectDescriptor objectToFill)
        {
            if (description.Name == "Properties")
            {
                var fields = objectToFill.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
                foreach (var field in fields)
                {
                    for (int i = 0; i < description.ChildNodes.Count; i++)
                    {
                        if (field.Name == description.ChildNodes[i].Attributes["Name"].InnerXml)
                        {
                            if (description.ChildNodes[i].Name == "Boolean")
                            {
                                // Only the exact text 1 gives true; 0, empty or any other text
                                // gives false.
                                field.SetValue(objectToFill, description.ChildNodes[i].InnerXml == "1" ? true : false);
                            }
                            else
                            {
                                var str = description.ChildNodes[i].InnerXml;
                                // Strips a CDATA wrapper: the 9 characters of the opening marker
                                // and the 3 of the closing one. For "<![CDATA[Hi]]>" of length 14,
                                // Substring(9, 14 - 12) yields "Hi". The same trim is used for
                                // dialogue and flow text in test.
                                if (str.Contains("CDATA"))
                                {
                                    str = str.Substring(9, str.Length - 8 - 4);
                                }

                                field.SetValue(objectToFill, str);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < description.ChildNodes.Count; i++)
                {
                    fillProperties(description.ChildNodes[i], objectToFill);
                }
            }
        }
        /// <summary>
        /// Runs a full import over every mission with translation collection on, then restores the
        /// chosen mission name. Emptying missionName first makes the filter in test and the mission
        /// loop in prepareMissions cover all missions, so the CSV lists the whole story.
        /// </summary>
        public void generateTranslations()
        {
            var buf = missionName;
            missionName = string.Empty;
            missionsData.Clear();
            test(true);
            missionName = buf;
        }

        /// <summary>
        /// Rebuilds each mission's flowsIDs from the hierarchy and moves the universal mission to
        /// index 0. Then, for the selected missions, it reparents the story objects reached from
        /// each mission's flow descriptors under that mission and destroys the mission's children
        /// that weren't reached. It must run after both passes in test, since it reads the ins,
        /// outs and refs they build.
        /// </summary>
        void prepareMissions(XmlNode content, XmlNode hierarchy)
        {
            // Holds the index of the last mission whose name contains universal; -1 when none
            // does.
            int beforeLast = -1;
            for (int i = 0; i < missions.Count; i++)
            {
                missions[i].flowsIDs.Clear();
                fillHierarhy(missions[i], hierarchy);
                if (missions[i].name.Contains("universal"))
                {
                    beforeLast = i;
                }
            }

            // Swapping to index 0 lets later code treat missions[0] as the universal mission. When
            // the universal mission is already first, beforeLast is 0 and no swap is needed.
            if (beforeLast > 0)
            {
                var buff = missions[beforeLast];
                missions[beforeLast] = missions[0]; //0 - uni
                missions[0] = buff;
            }

            StoryObjectDescriptor[] stors = transform.parent.gameObject.GetComponentsInChildren<StoryObjectDescriptor>();
            // -1 selects all missions. missions.Find returns null when no mission has the name,
            // and IndexOf(null) then also gives -1, so an unknown name also processes every
            // mission. For a found index such as 2, the loop below runs for i = 2 only.
            var missionIndex = missionName == string.Empty ? -1 : missions.IndexOf(missions.Find(x => x.name == missionName));
            for (int i = missionIndex == -1 ? 0 : missionIndex; i < (missionIndex == -1 ? missions.Count : missionIndex + 1); i++)
            {
                // Collects story objects across all of this mission's descriptors; the cleanup
                // loop below keeps only these children.
                List<StoryObject> gameObjects = new List<StoryObject>();

                for (int k = 0; k < stors.Length; k++)
                {
                    for (int j = 0; j < missions[i].flowsIDs.Count; j++)
                    {
                        // The descriptor belongs to this mission's flow, so it is stamped with the
                        // mission's ID and name; the translation code in test reads that name as
                        // the mission code name.
                        if (stors[k].ID == missions[i].flowsIDs[j])
                        {
                            stors[k].missionID = missions[i].ID;
                            stors[k].missionName = missions[i].name;
                            for (int q = 0; q < stors[k].refs.Count; q++)
                            {
                                if (stors[k].refs[q].storyObject != null)
                                {
                                    gameObjects.Add(stors[k].refs[q].storyObject);
                                }
                            }
                            for (int q = 0; q < stors[k].ins.Count; q++)
                            {
                                if (stors[k].ins[q].storyObject != null)
                                {
                                    gameObjects.Add(stors[k].ins[q].storyObject);
                                }
                            }
                            for (int q = 0; q < stors[k].outs.Count; q++)
                            {
                                if (stors[k].outs[q].storyObject != null)
                                {
                                    gameObjects.Add(stors[k].outs[q].storyObject);
                                }
                            }

                            // Objects already under this mission stay, and objects under the
                            // universal mission stay there. Otherwise, an object whose grandparent
                            // is the missions container already sits under another mission. For a
                            // non-universal mission that case is logged as an error and the object
                            // stays put, while the universal mission (i is 0) takes the object
                            // over.
                            for (int q = 0; q < gameObjects.Count; q++)
                            {
                                if (gameObjects[q].transform.parent != missions[i].transform)
                                {
                                    if (gameObjects[q].transform.parent == missions[0].transform)
                                    {
                                        continue;
                                    }
                                    if (i != 0 && gameObjects[q].transform.parent.parent == missions[i].transform.parent)
                                    {
                                        Debug.LogError("non universal storyobject in more than one mission!!!");
                                    }
                                    else
                                    {
                                        gameObjects[q].transform.parent = missions[i].transform;
                                    }
                                }
                            }
                        }
                    }
                }

                // Iterates backwards because DestroyImmediate removes the child at once, which
                // would shift later indices in a forward loop.
                for (int j = missions[i].transform.childCount - 1; j >= 0; j--)
                {
                    var desc = missions[i].transform.GetChild(j).GetComponent<StoryObject>();
                    if (!gameObjects.Contains(desc))
                    {
                        DestroyImmediate(missions[i].transform.GetChild(j).gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Searches the whole hierarchy tree recursively. For every node whose IdRef equals the ID
        /// of the mission's first input, it appends the IdRef of each direct child to flowsIDs. The
        /// mission must have at least one entry in ins, and every visited node needs an IdRef
        /// attribute. Matching nodes are also descended into, so nested matches add their children
        /// as well.
        /// </summary>
        void fillHierarhy(MissionDescriptor mission, XmlNode hierarchy)
        {
            for (int i = 0; i < hierarchy.ChildNodes.Count; i++)
            {
                if (hierarchy.ChildNodes[i].Attributes["IdRef"].Value == mission.ins[0].ID)                
                {
                    for (int j = 0; j < hierarchy.ChildNodes[i].ChildNodes.Count; j++)
                    {
                        mission.flowsIDs.Add(hierarchy.ChildNodes[i].ChildNodes[j].Attributes["IdRef"].Value);
                    }
                }
                fillHierarhy(mission, hierarchy.ChildNodes[i]);
            }
        }

        /// <summary>
        /// Appends one line of the form type/mission/comment/key;value, for example
        /// dialogues/Intro/Guard/D1;Hello, and a null comment becomes empty.
        /// injectTranslationDocument later splits these lines on the semicolon, reading the part
        /// before it as the key and the part after it as the value.
        /// </summary>
        void writeMissionData(string missionName, MissionData data, MissionInfoType type)
        {
            var fileName = Application.persistentDataPath + "/storyTranslate.csv";
            File.AppendAllText(fileName, type.ToString() + "/" + missionName + "/" + (data.comment == null ? string.Empty : data.comment) + "/" + data.key + ";" + data.value + "\n");
        }

        /// <summary>
        /// Returns the nameOfPerson of the first active PersonObjectInitializer whose storyID
        /// matches, or XXX when none does; test uses it as the comment column of dialogue lines.
        /// </summary>
        internal string getPersonNameWithStoryID(string iD)
        {
            var personIntitializers = FindObjectsOfType<PersonObjectInitializer>();
            for (int i = 0; i < personIntitializers.Length; i++)
            {
                if (personIntitializers[i].storyID == iD)
                {
                    return personIntitializers[i].nameOfPerson;
                }
            }
            return "XXX";
        }

        /// <summary>
        /// Truncates the CSV and sorts missions by code name. For each mission it then writes the
        /// name, briefing and loading-screen entries, followed by its dialogues and quests in
        /// layout order. A mission lacking one of the three single entries still gets a line for
        /// it, with empty key and value, because the default MissionData holds null strings.
        /// </summary>
        void writeTranslationFile()
        {
            var fileName = Application.persistentDataPath + "/storyTranslate.csv";
            File.WriteAllText(fileName, string.Empty); //clear
            missionsData.Sort(new MissionInfoComaprer());
            for (int j = 0; j < missionsData.Count; j++)
            {
                writeMissionData(missionsData[j].codeName, missionsData[j].MissionName, MissionInfoType.MissionName);
                writeMissionData(missionsData[j].codeName, missionsData[j].BriefingMessage, MissionInfoType.BriefingMessage);
                writeMissionData(missionsData[j].codeName, missionsData[j].LoadingScreenMessage, MissionInfoType.LoadingScreenMessage);

                missionsData[j].dialogues.Sort(new MissionDataComparer());
                for (int i = 0; i < missionsData[j].dialogues.Count; i++)
                {
                    writeMissionData(missionsData[j].codeName, missionsData[j].dialogues[i], MissionInfoType.dialogues);
                }

                missionsData[j].quests.Sort(new MissionDataComparer());
                for (int i = 0; i < missionsData[j].quests.Count; i++)
                {
                    writeMissionData(missionsData[j].codeName, missionsData[j].quests[i], MissionInfoType.quests);
                }
            }
        }
        /// <summary>
        /// One translatable text: key is the story ID, value is the text, comment is an extra
        /// column, and x and y are the node's position used for ordering.
        /// </summary>
        public struct MissionData
        {
            public string key;
            public string value;
            public string comment;
            public float x;
            public float y;
        };

        /// <summary>
        /// Its member names are written verbatim through ToString as the first segment of each CSV
        /// line.
        /// </summary>
        enum MissionInfoType
        {
            MissionName,
            BriefingMessage,
            LoadingScreenMessage,
            dialogues,
            quests
        }

        /// <summary>
        /// Orders entries in reading order by layout position: rows first, then left to right.
        /// Positions more than 50 apart in y count as different rows and are ordered by y; within
        /// 50, the larger x sorts later. For (100, 0) against (20, 30) the y gap is 30, so x
        /// decides and the first entry sorts after. For (0, 200) against (500, 0) the gap is 200,
        /// so the first entry sorts after by y.
        /// </summary>
        class MissionDataComparer : IComparer<MissionData>
        {
            public int Compare(MissionData m1, MissionData m2)
            {
                if (m1.x == m2.x && m1.y == m2.y)
                {
                    return 0;
                }

                if (Mathf.Abs(m1.y - m2.y) > 50)
                {
                    if (m1.y > m2.y)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if (m1.x > m2.x)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Orders missions by codeName with string.Compare, so missions appear in the CSV in
        /// code-name order; a null codeName sorts first.
        /// </summary>
        class MissionInfoComaprer : IComparer<MissionInfo>
        {
            public int Compare(MissionInfo x, MissionInfo y)
            {
                return string.Compare(x.codeName, y.codeName);
            }
        }


        /// <summary>
        /// Imports the story into the scene. With generateTranslations false, all existing
        /// connections are dropped and rebuilt; with it true, they are kept and text is collected
        /// for the CSV. Two passes over the content nodes are needed because connections and
        /// references look up descriptors by ID, which only works once the first pass has created
        /// every descriptor.
        /// </summary>
        public void test(bool generateTranslations = false)
        {
            // Refilled from the Mission entities in the first pass below.
            missions.Clear();
            // Every story object under child 2 gets the prefix deprecated?, but only once.
            // createOrUpdate renames each object it finds or creates for a current descriptor, so
            // only objects no longer reached from the XML keep the prefix.
            for (int i = 0; i < transform.parent.GetChild(2).childCount; i++)
            {
                if (!transform.parent.GetChild(2).GetChild(i).gameObject.name.Contains("deprecated?"))
                {
                    transform.parent.GetChild(2).GetChild(i).gameObject.name = "deprecated? " + transform.parent.GetChild(2).GetChild(i).gameObject.name;
                }
            }

            StoryObjectDescriptor[] stors = transform.parent.gameObject.GetComponentsInChildren<StoryObjectDescriptor>();

            if (!generateTranslations)
            {
                // Without this, the second pass would add every connection again on top of the
                // ones left from the last import.
                for (int i = 0; i < stors.Length; i++)
                {
                    stors[i].ins.Clear();
                    stors[i].outs.Clear();
                    stors[i].refs.Clear();
                }
            }

            XmlDocument xmlStory = new XmlDocument();
            // The Resources asset named Cult is read as text and parsed; LoadXml throws on
            // malformed XML.
            xmlStory.LoadXml(Resources.Load("Cult").ToString());

            if (xmlStory == null)
            {
                Console.WriteLine("Couldnt Load Xml");
            }

            // Fixed positions: the document's second child holds the content entities at its index
            // 1 and the hierarchy tree at its index 2.
            var content = xmlStory.ChildNodes[1].ChildNodes[1];
            var hierarchy = xmlStory.ChildNodes[1].ChildNodes[2];
            for (int i = 0; i < content.ChildNodes.Count; i++)
            {
                // Each content node's display name is read from its first child's first child, the
                // same path createOrUpdate uses to name objects.
                if (missionName == string.Empty || 
                    content.ChildNodes[i].ChildNodes[0].ChildNodes[0].InnerXml == missionName || 
                    content.ChildNodes[i].ChildNodes[0].ChildNodes[0].InnerXml.Contains("universal") ||
                    content.ChildNodes[i].ChildNodes[0].ChildNodes[0].InnerXml.Contains(string.Empty))
                {
                    StoryObjectDescriptor created = null;

                    // Entities pick their prefab by ObjectTemplateReferenceName, and Cult reuses
                    // the job prefab. An unlisted template leaves created null, so no properties
                    // are filled for it.
                    if (content.ChildNodes[i].Name == "Entity" && content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"] != null)
                    {
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "Trigger")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().trigger);
                        }

                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "Job")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().job);
                        }
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "JobWithEnd")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().jobWithEnd);
                        } 
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "AdditionalChecker")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().checker);
                        }
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "Unit")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().unit);
                        }
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "Cult")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().job);
                        }
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "Quest")
                        {
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().quest);
                            // Only quests whose first input has a non-empty Description are
                            // exported, keyed by that input's ID and filed under its mission name.
                            if (generateTranslations)
                            {
                                if(created.ins.Count > 0 && created.ins[0] != null && created.ins[0].Description != string.Empty)
                                {
                                    addMissionsData(created.ins[0].missionName, MissionInfoType.quests, created.ins[0].ID, created.ins[0].Description, string.Empty, created.ins[0].x, created.ins[0].y);
                                }
                            }
                        }
                        if (content.ChildNodes[i].Attributes["ObjectTemplateReferenceName"].Value == "Mission")
                        {
                            // Mission descriptors are gathered for prepareMissions and moved under
                            // child 3 of transform.parent, the container prepareMissions checks
                            // when looking for objects held by other missions.
                            created = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().mission);
                            missions.Add(created as MissionDescriptor);
                            created.transform.parent = transform.parent.GetChild(3);
                        }
                    }

                    if (content.ChildNodes[i].Name == "Dialogue")
                    {
                        // The spoken text sits at the first child of the node's second child. The
                        // speaker name for the CSV comes from the first ref, which in a
                        // translation run still holds the connections of the previous import,
                        // because refs are not cleared in that mode.
                        var talking = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().talkingHead) as TalkingHeadDescriptor;
                        created = talking;
                        talking.textToSay = content.ChildNodes[i].ChildNodes[1].ChildNodes[0].InnerXml;
                        if (talking.textToSay.Contains("CDATA"))
                        {
                            talking.textToSay = talking.textToSay.Substring(9, talking.textToSay.Length - 8 - 4);
                        }
                        talking.delay = 4f;
                        if (generateTranslations)
                        {
                            addMissionsData(talking.missionName, MissionInfoType.dialogues, talking.ID, talking.textToSay, talking.refs.Count > 0 ? getPersonNameWithStoryID(talking.refs[0].ID) : string.Empty,
                                talking.x, talking.y);
                        }
                    }

                    if (content.ChildNodes[i].Name == "FlowFragment" )
                    {
                        var flow = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().flowFragment) as FlowDescriptor;
                        created = flow;
                        flow.Description = content.ChildNodes[i].ChildNodes[1].ChildNodes[0].InnerXml;
                        if (flow.Description.Contains("CDATA"))
                        {
                            flow.Description = flow.Description.Substring(9, flow.Description.Length - 8 - 4);
                        }
                        // A flow becomes a mission name, briefing or loading-screen entry
                        // depending on the GameObject name of its first ref.
                        if (generateTranslations)
                        {
                            if (flow.refs.Count > 0)
                            {
                                if (flow.refs[0] != null)
                                {
                                    if (flow.refs[0].name == "BriefingMessage")
                                    {
                                        addMissionsData(flow.missionName, MissionInfoType.BriefingMessage, flow.ID, flow.Description, string.Empty,
                                            flow.x, flow.y);
                                    }

                                    if (flow.refs[0].name == "LoadingScreenMessage")
                                    {
                                        addMissionsData(flow.missionName, MissionInfoType.LoadingScreenMessage, flow.ID, flow.Description, string.Empty,
                                            flow.x, flow.y);
                                    }

                                    if (flow.refs[0].name == "MissionName")
                                    {
                                        addMissionsData(flow.missionName, MissionInfoType.MissionName, flow.ID, flow.Description, string.Empty, flow.x, flow.y);
                                    }
                                }
                            }
                        }
                    }

                    // Properties are applied after the type-specific fields, so a Properties entry
                    // with the same field name overwrites them.
                    if (created != null)
                    {
                        fillProperties(content.ChildNodes[i], created);
                    }
                }
            }


            // Second pass: descriptors now exist for every entity, so IDs can be resolved.
            for (int i = 0; i < content.ChildNodes.Count; i++)
            {
                if (content.ChildNodes[i].Name == "Connection")
                {
                    // A Connection's children at index 4 and 5 hold the source and target IdRefs.
                    // The link is recorded both ways, and it is dropped when either end has no
                    // descriptor.
                    var idIn = findStoryById(content.ChildNodes[i].ChildNodes[4].Attributes["IdRef"].Value);
                    var idOut = findStoryById(content.ChildNodes[i].ChildNodes[5].Attributes["IdRef"].Value);

                    if (idIn != null && idOut != null)
                    {
                        idIn.outs.Add(idOut);
                        idOut.ins.Add(idIn);
                    }
                }

                if (content.ChildNodes[i].Name == "FlowFragment" || content.ChildNodes[i].Name == "Dialogue")
                {
                    // With fixBadConnections false, a Dialogue's talking-head descriptor is found
                    // and kept rather than replaced by a flow fragment; the prefab only matters if
                    // no descriptor with this Id exists.
                    var desc = createOrUpdate(content.ChildNodes[i], GetComponent<StoryImporterPrefabs>().flowFragment, false);
                    XmlNode con = null;
                    for (int j = 0; j < content.ChildNodes[i].ChildNodes.Count; j++)
                    {
                        if (content.ChildNodes[i].ChildNodes[j].Name == "References")
                        {
                            con = content.ChildNodes[i].ChildNodes[j];
                        }
                    }

                    // Nodes without a References child have nothing to link.
                    if (con == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < con.ChildNodes.Count; j++)
                    {
                        var elem = findStoryById(con.ChildNodes[j].Attributes["IdRef"].Value);
                        if (elem != null)
                        {
                            // A referenced trigger feeds this node as an input. Any other
                            // referenced descriptor is recorded in this node's refs, and this node
                            // is added to that descriptor's ins.
                            if (elem is TriggerDescriptor)
                            {
                                elem.outs.Add(desc);
                                desc.ins.Add(elem);
                            }
                            else
                            {
                                elem.ins.Add(desc);
                                desc.refs.Add(elem);
                            }
                        }
                    }
                }
            }
            prepareMissions(content, hierarchy);

            if (generateTranslations)
            {
                writeTranslationFile();
            }
        }

        /// <summary>
        /// Returns the first descriptor under transform.parent with the given ID, or null. Each
        /// call gathers the components anew, so every lookup is a full scan.
        /// </summary>
        StoryObjectDescriptor findStoryById(string id)
        {
            var stors = transform.parent.gameObject.GetComponentsInChildren<StoryObjectDescriptor>();

            for (int j = 0; j < stors.Length; j++)
            {
                if (stors[j].ID == id)
                {
                    return stors[j];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the descriptor with the node's Id under transform.parent, or instantiates the
        /// prefab under child 1 when none exists. It then names the descriptor from the node, links
        /// it with its story object and copies the node's position. Story objects are created under
        /// child 2 only for prefabs carrying a job, trigger or checker descriptor; other kinds keep
        /// whatever story object already carries their ID.
        /// </summary>
        StoryObjectDescriptor createOrUpdate(XmlNode fromNode, GameObject prefabToCreate, bool fixBadConnections = true)
        {
            StoryObjectDescriptor[] stors = transform.parent.gameObject.GetComponentsInChildren<StoryObjectDescriptor>();
            StoryObjectDescriptor storDesc = null;
            for (int j = 0; j < stors.Length; j++)
            {
                // No break: with duplicate IDs the last descriptor found is used.
                if (stors[j].ID == fromNode.Attributes["Id"].Value)
                {
                    storDesc = stors[j];
                }
            }

            // When the existing descriptor's type differs from the prefab's, it is destroyed and
            // recreated, so changing an entity's template in the XML replaces its descriptor. The
            // References pass in test turns this off to keep talking-head descriptors.
            if (fixBadConnections)
            {
                var prefabDesc = prefabToCreate.GetComponent<StoryObjectDescriptor>();
                if (storDesc != null && prefabToCreate.GetComponent<StoryObjectDescriptor>().GetType() != storDesc.GetType())
                {
                    DestroyImmediate(storDesc.gameObject);
                    storDesc = null;
                }
            }

            if (storDesc == null)
            {
                storDesc = Instantiate(prefabToCreate).GetComponent<StoryObjectDescriptor>();
                storDesc.transform.parent = transform.parent.GetChild(1);
                
                // The ID is set only on creation; reused descriptors already carry it.
                storDesc.ID = fromNode.Attributes["Id"].Value;
            }

            storDesc.gameObject.name = fromNode.ChildNodes[0].ChildNodes[0].InnerXml;

            StoryObject[] objs = transform.parent.gameObject.GetComponentsInChildren<StoryObject>();
            StoryObject foundobj = null;

            for (int j = 0; j < objs.Length; j++)
            {
                if (objs[j].IDOfDescriptor == storDesc.ID)
                {
                    foundobj = objs[j];
                    break;
                }
            }

            if (foundobj == null)
            {
                // The else-if chain picks a quest, job-with-end or job object, in that order. The
                // trigger and checker checks after it override that choice when their component is
                // also on the prefab.
                if (prefabToCreate.GetComponent<JobDescriptor>() != null || prefabToCreate.GetComponent<TriggerDescriptor>() != null || prefabToCreate.GetComponent<CheckerDescriptor>() != null)
                {
                    if (prefabToCreate.GetComponent<questDescriptor>() != null)
                    {
                        foundobj = Instantiate(GetComponent<StoryImporterPrefabs>().questObject).GetComponent<StoryObject>();
                    }
                    else if (prefabToCreate.GetComponent<JobWithEndDescriptor>() != null)
                    {
                        foundobj = Instantiate(GetComponent<StoryImporterPrefabs>().jobWithEndObject).GetComponent<StoryObject>();
                    }
                    else if (prefabToCreate.GetComponent<JobDescriptor>() != null)
                    {
                        foundobj = Instantiate(GetComponent<StoryImporterPrefabs>().jobObject).GetComponent<StoryObject>();
                    }
                  
                    if (prefabToCreate.GetComponent<TriggerDescriptor>() != null)
                    {
                        foundobj = Instantiate(GetComponent<StoryImporterPrefabs>().triggerObject).GetComponent<StoryObject>();
                    }
                    if (prefabToCreate.GetComponent<CheckerDescriptor>() != null)
                    {
                        foundobj = Instantiate(GetComponent<StoryImporterPrefabs>().checkerObject).GetComponent<StoryObject>();
                    }

                    // Tagging the object with the descriptor ID lets later imports find it again
                    // in the search above.
                    foundobj.IDOfDescriptor = storDesc.ID;
                    foundobj.transform.parent = transform.parent.GetChild(2);
                }
            }

            if (foundobj != null)
            {
                // Naming here also removes the deprecated? prefix that test adds to every story
                // object at the start.
                foundobj.gameObject.name = fromNode.ChildNodes[0].ChildNodes[0].InnerXml + " Object";

                storDesc.storyObject = foundobj;
                storDesc.storyObject.descriptorOfThisObject = storDesc;
            }

            // Positions are parsed with the invariant culture, so a dot decimal separator works
            // whatever the machine locale. A parse failure is caught and logged; if only Y fails,
            // the new x is still kept.
            for (int i = 0; i < fromNode.ChildNodes.Count; i++)
            {
                if (fromNode.ChildNodes[i].Name == "Position")
                {
                    try
                    {
                        storDesc.x = float.Parse(fromNode.ChildNodes[i].Attributes["X"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        storDesc.y = float.Parse(fromNode.ChildNodes[i].Attributes["Y"].Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch(System.Exception e)
                    {
                        Debug.Log("test");
                    }
                }
            }

            return storDesc;
        }

        /// <summary>
        /// Mission descriptors found in the current import, reordered by prepareMissions so the
        /// universal one is first.
        /// </summary>
        List<MissionDescriptor> missions = new List<MissionDescriptor>();

        /// <summary>
        /// Merges storyToInject.csv against the storyTranslate.csv written by writeTranslationFile
        /// and writes one output line per input line to storyAfterInject.csv. Each old line is
        /// split on the semicolon into the path with its key and the value. Each inject line's
        /// column 3 is matched against old values: first exactly, then closely, then column 2
        /// against old keys, then loosely. On a value match, columns 2 and 4 take the old key and
        /// value, and column 1 records how the match was made.
        /// </summary>
        public void injectTranslationDocument()
        {
            // Column indices into a split inject line; keyIndex is the column compared with old
            // values.
            int comment = 2;
            int keyIndex = 3;
            int valueIndex = 4;
            int resultComment = 1;
            var oldFile = Application.persistentDataPath + "/storyTranslate.csv";
            var newFile = Application.persistentDataPath + "/storyToInject.csv";
            var resultFile = Application.persistentDataPath + "/storyAfterInject.csv";

            string oldFileText = System.IO.File.ReadAllText(oldFile);
            string injectFileText = System.IO.File.ReadAllText(newFile);

            string[] oldLines = oldFileText.Split('\n');
            string[] injectLines = injectFileText.Split('\n');

            var splittedOldLines = new List<string[]>();
            var usedKeys = new List<string>();
            for(int i = 0; i < oldLines.Length; i++)
            {
                splittedOldLines.Add(oldLines[i].Split(';'));
            }

            File.WriteAllText(resultFile, string.Empty);
            for (int i = 0; i < injectLines.Length; i++)
            {
                var words = injectLines[i].Split(';');
                var key = words.Length > comment ? words[comment] : string.Empty;
                var engVal = words.Length > keyIndex ? words[keyIndex] : string.Empty;
                
                // Lines under 15 characters, including the empty one after a trailing newline, are
                // copied unchanged.
                if(injectLines[i].Length < 15)
                {
                    File.AppendAllText(resultFile, string.Format("{0}\n", injectLines[i]));
                    continue;
                }

                // An exact value match labels the line new key and copies the old key and value
                // into it.
                var found = splittedOldLines.Find(x => x.Length > 1 && x[1] == engVal);

                if (found == null)
                {
                    // Otherwise the first old line whose value scores under 10 with
                    // TranslationsToolOld.ComputeLevenshteinDistance is taken. Matched old lines
                    // stay in the list, so one old line can serve several inject lines.
                    found = splittedOldLines.Find(x => x.Length > 1 && TranslationsToolOld.ComputeLevenshteinDistance(x[1], engVal) < 10);
                    if (found != null)
                    {
                        words[resultComment] = "found aproximate";
                    }
                    else
                    {
                        // With no close value, old lines whose key equals the inject line's column
                        // 2 are removed. If any were removed, the inject line is written
                        // unchanged, and those old lines can't match later lines.
                        var removedCount = splittedOldLines.RemoveAll(x => x[0] == key);

                        if (removedCount != 0)
                        {
                            File.AppendAllText(resultFile, string.Format("{0}\n", injectLines[i]));
                            continue;
                        }
                        else
                        {
                            // Last attempt, with the looser threshold of 30; if that fails, only
                            // the result column changes.
                            found = splittedOldLines.Find(x => x.Length > 1 && TranslationsToolOld.ComputeLevenshteinDistance(x[1], engVal) < 30);
                            if (found != null)
                            {
                                words[resultComment] = "found roughly aproximate";
                            }
                            else
                            {
                                words[resultComment] = "didn't find";
                            }
                        }
                    }
                }
                else
                {
                    words[resultComment] = "new key";
                }

                // A match writes column 4, so matched lines need at least five columns.
                if (found != null)
                {
                    words[comment] = found[0];
                    words[valueIndex] = found[1];
                }

                // Columns are rejoined with semicolons, and the last one ends the line.
                for (int j = 0; j < words.Length - 1; j++)
                {
                    File.AppendAllText(resultFile, string.Format("{0};", words[j]));
                }

                File.AppendAllText(resultFile, string.Format("{0}\n", words[words.Length - 1]));
            }
        }
    }
}
