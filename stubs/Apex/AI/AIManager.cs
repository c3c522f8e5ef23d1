// Plain stand-in for the Apex Utility AI library's AI storage: a registry of AIs by id and name, built from JSON data files (one AI per file in the main code's Resources/AI folder, format in the LoadFromJson comment) whose scorers and actions are the project's classes, found by class name and filled by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Apex.Serialization;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Apex.AI
{
    public static class AIManager
    {
        private static readonly Dictionary<Guid, IUtilityAI> _byId = new Dictionary<Guid, IUtilityAI>();
        private static readonly Dictionary<string, IUtilityAI> _byName = new Dictionary<string, IUtilityAI>();
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        private static bool _resourcesLoaded;

        public static void Register(IUtilityAI ai)
        {
            _byId[ai.id] = ai;
            _byName[ai.name] = ai;
        }

        public static IUtilityAI GetAI(Guid id)
        {
            LoadResources();
            IUtilityAI ai;
            return _byId.TryGetValue(id, out ai) ? ai : null;
        }

        public static IUtilityAI GetAI(string name)
        {
            LoadResources();
            IUtilityAI ai;
            return _byName.TryGetValue(name, out ai) ? ai : null;
        }

        /// <summary>
        /// On the first look-up, loads every data file of the main code's Resources/AI folder (and
        /// any TextAsset the host registered under "AI"), in path order.
        /// </summary>
        private static void LoadResources()
        {
            if (_resourcesLoaded)
            {
                return;
            }

            _resourcesLoaded = true;
            foreach (TextAsset file in Resources.LoadAll<TextAsset>("AI"))
            {
                LoadFromJson(file.text);
            }
        }

        /// <summary>
        /// Builds and registers one AI. Format:
        /// { "name": "...", "id": "guid",
        ///   "qualifiers": [ { "type": "sum of children" or "all or nothing", "threshold": 0,
        ///                     "scorers": [ scorer, ... ], "action": action }, ... ],
        ///   "defaultAction": action }                        (defaultAction optional)
        /// scorer/action = { "type": "Namespace.Class", "fields": { "member": value, ... },
        ///                   "scorers": [ option scorer, ... ] }   (option scorers: ActionWithOptions only)
        /// A member is a public or [ApexSerialization] field or property; enums by name; a value that
        /// is an object with "type" (or an array of them) is built the same way, e.g. the "actions"
        /// of an Apex.AI.CompositeAction.
        /// </summary>
        public static IUtilityAI LoadFromJson(string json)
        {
            JObject root = JObject.Parse(json);
            var ai = new UtilityAI(Guid.Parse((string)root["id"]), (string)root["name"]);
            JToken qualifiers = root["qualifiers"];
            if (qualifiers != null)
            {
                foreach (JToken q in qualifiers)
                {
                    ai.rootSelector.qualifiers.Add(ReadQualifier((JObject)q));
                }
            }

            JToken defaultAction = root["defaultAction"];
            if (defaultAction != null && defaultAction.Type != JTokenType.Null)
            {
                ai.rootSelector.defaultQualifier.action = (ActionBase)Build((JObject)defaultAction, typeof(ActionBase));
            }

            Register(ai);
            return ai;
        }

        private static Qualifier ReadQualifier(JObject data)
        {
            string type = (string)data["type"] ?? "sum of children";
            if (type != "sum of children" && type != "all or nothing")
            {
                throw new FormatException("Unknown qualifier type '" + type + "'; only \"sum of children\" and \"all or nothing\" are supported.");
            }

            var qualifier = new Qualifier();
            qualifier.allOrNothing = type == "all or nothing";
            JToken threshold = data["threshold"];
            if (threshold != null)
            {
                qualifier.threshold = threshold.Value<float>();
            }

            JToken scorers = data["scorers"];
            if (scorers != null)
            {
                foreach (JToken s in scorers)
                {
                    qualifier.scorers.Add((IContextualScorer)Build((JObject)s, typeof(IContextualScorer)));
                }
            }

            JToken action = data["action"];
            if (action != null && action.Type != JTokenType.Null)
            {
                qualifier.action = (ActionBase)Build((JObject)action, typeof(ActionBase));
            }

            return qualifier;
        }

        /// <summary>
        /// Creates the class named by "type" (it must be assignable to expected), sets its "fields"
        /// and adds its option "scorers".
        /// </summary>
        private static object Build(JObject data, Type expected)
        {
            Type type = FindType((string)data["type"]);
            if (!expected.IsAssignableFrom(type))
            {
                throw new FormatException(type.FullName + " is not a " + expected.Name + ".");
            }

            object instance = Activator.CreateInstance(type, true);
            JObject fields = data["fields"] as JObject;
            if (fields != null)
            {
                foreach (JProperty field in fields.Properties())
                {
                    SetMember(instance, field.Name, field.Value);
                }
            }

            JToken scorers = data["scorers"];
            if (scorers != null)
            {
                FieldInfo list = FindOptionScorerList(type);
                if (list == null)
                {
                    throw new FormatException(type.FullName + " has \"scorers\" but is not an ActionWithOptions.");
                }

                SetMember(instance, list, scorers);
            }

            return instance;
        }

        private static FieldInfo FindOptionScorerList(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ActionWithOptions<>))
                {
                    return t.GetField("_scorers", BindingFlags.Instance | BindingFlags.NonPublic);
                }
            }

            return null;
        }

        private static void SetMember(object instance, string name, JToken value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = instance.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null && (field.IsPublic || field.IsDefined(typeof(ApexSerializationAttribute), true)))
                {
                    SetMember(instance, field, value);
                    return;
                }

                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null && property.CanWrite
                    && (property.GetSetMethod() != null || property.IsDefined(typeof(ApexSerializationAttribute), true)))
                {
                    property.SetValue(instance, Convert(value, property.PropertyType));
                    return;
                }
            }

            throw new FormatException(instance.GetType().FullName + " has no settable member '" + name + "'.");
        }

        private static void SetMember(object instance, FieldInfo field, JToken value)
        {
            field.SetValue(instance, Convert(value, field.FieldType));
        }

        /// <summary>
        /// Objects with a "type" become built instances, arrays become lists or arrays of converted
        /// items, everything else is converted by Json.NET (enums accept their names).
        /// </summary>
        private static object Convert(JToken value, Type type)
        {
            JObject obj = value as JObject;
            if (obj != null && obj["type"] != null && (type.IsAbstract || type.IsInterface))
            {
                return Build(obj, type);
            }

            JArray array = value as JArray;
            if (array != null)
            {
                Type itemType = type.IsArray ? type.GetElementType()
                    : type.IsGenericType ? type.GetGenericArguments()[0] : null;
                if (itemType != null && (itemType.IsAbstract || itemType.IsInterface))
                {
                    IList items = type.IsArray ? (IList)Array.CreateInstance(itemType, array.Count)
                        : (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                    for (int i = 0; i < array.Count; i++)
                    {
                        object item = Convert(array[i], itemType);
                        if (type.IsArray)
                        {
                            items[i] = item;
                        }
                        else
                        {
                            items.Add(item);
                        }
                    }

                    return items;
                }
            }

            return value.ToObject(type);
        }

        /// <summary>
        /// A type by full name, or by simple name when that is unique among the loaded assemblies.
        /// </summary>
        private static Type FindType(string name)
        {
            Type found;
            if (_types.TryGetValue(name, out found))
            {
                return found;
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }

                foreach (Type type in types)
                {
                    if (type == null)
                    {
                        continue;
                    }

                    if (type.FullName == name)
                    {
                        _types[name] = type;
                        return type;
                    }

                    if (type.Name == name && !type.IsNested)
                    {
                        if (found != null && found != type)
                        {
                            throw new FormatException("Class name '" + name + "' is ambiguous; use the full name.");
                        }

                        found = type;
                    }
                }
            }

            if (found == null)
            {
                throw new FormatException("No class named '" + name + "'.");
            }

            _types[name] = found;
            return found;
        }
    }
}
