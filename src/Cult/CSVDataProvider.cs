/*
 * Loads game data from semicolon-separated files in Unity's persistent data folder into the
 * PrefabsManager on the same GameObject. CostImporter matches the first cell of each row against
 * the field names of the action and dogma descriptor containers. It then writes integer cells into
 * the public int fields of the matched descriptor whose names equal the header cells, and logs row
 * names that matched nowhere. CreditsImporter turns rows into credits entries, carrying category
 * and subcategory down from the last row that set them. Both read the whole file at once, so a
 * missing file throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Cult
{
	public class CSVDataProvider : MonoBehaviour
	{
		private PrefabsManager _prefabsManager;
		/// <summary>
		/// Only the first character of this string is used when splitting.
		/// </summary>
		private string separator = ";";

		public void CostImporter()
		{
			var csvPath = Application.persistentDataPath + "/costs.csv";
			
			var prefabsManager = GetComponent<PrefabsManager>();
			// The two arrays run in parallel: index i pairs a container's type with the container
			// itself, so fields found by type are read from the matching instance.
			object[] descriptors = { prefabsManager.actionDescriptors, prefabsManager.dogmaDescriptors };
			System.Type[] descriptorsType = { prefabsManager.actionDescriptors.GetType(), prefabsManager.dogmaDescriptors.GetType() };
			var namesNotFound = new List<string>();
			var namesFound = new List<string>();

			var csv = File.ReadAllText(csvPath);

			for (int i = 0; i < descriptorsType.Length; i++)
			{
				// Non-public instance fields are included, so private descriptor members of a
				// container can also be matched by name.
				var fieldInfos = descriptorsType[i].GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

				// Row 0 is the header; its cells name the descriptor fields that the later columns
				// are written to.
				string[] rows = csv.Split('\n');
				string[] headerValues = rows[0].Split(separator[0]);
				//cleaning of headers detecting /r as last character
				for (int h = 0; h < headerValues.Length; h++)
				{
					headerValues[h] = headerValues[h].Trim();
				}
				for (int j = 1; j < rows.Length ; j++)
				{
					rows[j].Trim();
					// Rows under ten characters, such as blank trailing lines, are treated as
					// carrying no data.
					if(rows[j].Length<10)continue;
					string[] values = rows[j].Split(separator[0]);
					foreach (var fieldInfo in fieldInfos)
					{
						// The container's own "descriptors" field is never matched against row
						// names.
						if(fieldInfo.Name=="descriptors") continue;
						// Every row name is recorded as unfound the first time it is seen. Names
						// matched in either container's pass are removed at the end, so only names
						// found in neither container get logged.
						if (!namesNotFound.Contains(values[0]))
						{
							namesNotFound.Add(values[0]);
						}
						if (fieldInfo.Name == values[0])
						{
							namesFound.Add(values[0]);
							var descriptorValue = fieldInfo.GetValue(descriptors[i]);
							var actionDescriptorFields = descriptorValue.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

							// Column 0 holds the name, so values start at column 1, and column k
							// goes to the field named by header cell k.
							for (int k = 1; k < values.Length; k++)
							{
								

								foreach (var descriptorField in actionDescriptorFields)
								{
									if (descriptorField.Name == headerValues[k])
									{
										//cost fields type is int hard coded i know
										if (descriptorField.FieldType == typeof(int))
										{
											// int.Parse throws on a cell that is not a whole
											// number, which stops the whole import.
											descriptorField.SetValue(fieldInfo.GetValue(descriptors[i]), int.Parse(values[k]));
										}
									}
								}
							
							}
							
						}
					}
				}
			}

			// Example: a name absent from the action container but present in the dogma container
			// ends up in both lists, so it is removed here and not logged.
			namesNotFound.RemoveAll(x => namesFound.Contains(x));
			for (int i = 0; i < namesNotFound.Count; i++)
				Debug.Log("Didn't find " + namesNotFound[i]);

		}


		public void CreditsImporter()
		{
			var csvPath = Application.persistentDataPath + "/credits.csv";

			_prefabsManager = GetComponent<PrefabsManager>();
			var creditsData = new List<PrefabsManager.CreditsEntry>();

			var csv = File.ReadAllText(csvPath);
			// No header row is skipped here; rows whose name cell is blank are dropped below
			// instead.
			string[] rows = csv.Split('\n');
			string currentCategory = null;
			string currentSubCategory = null;

			for (int j = 0; j < rows.Length; j++)
			{
				// Empty rows, such as the one after a final newline, are skipped.
				if (rows[j].IsNullOrEmpty()) continue;
				string[] values = rows[j].Split(separator[0]);
				// A row must have at least the category, subcategory and name cells.
				if (values.Length < 3) continue;
				string name = values[2];
				// Splitting on '\n' leaves a trailing '\r' on lines from files with CRLF endings,
				// so a name cell holding only '\r' counts as blank.
				if (name.IsNullOrEmpty() || name == "\r") 
					continue;

				string category = values[0];
				// A new category resets the subcategory to empty. For example, rows "Art;;A",
				// ";Leads;B", ";;C" and "Code;;D" give (Art,,A), (Art,Leads,B), (Art,Leads,C) and
				// (Code,,D). Rows before the first category get a null category.
				if (!category.IsNullOrEmpty())
				{
					currentCategory=category;
					currentSubCategory=string.Empty;
				}
				string subCategory = values[1];

				if (!subCategory.IsNullOrEmpty())
				{
					currentSubCategory = subCategory;
				}
				creditsData.Add(new PrefabsManager.CreditsEntry(currentCategory,currentSubCategory,name));
			}

			// This replaces the manager's list instead of appending to it.
			_prefabsManager.creditsData = creditsData;
		}
	}
}
