/*
 * Builds one toggle for each distinct parameter name found on child animators and treats the
 * toggles as a radio group. While a toggle is on, every bool parameter is cleared, all other
 * toggles are switched off, and the chosen parameter is set true.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MyDictionary
{
	public string name;
	public bool val;
}


public class AnimatorStateTester : MonoBehaviour
{
	public List<MyDictionary> parameters;
	/// <summary>
	/// Static, so the last AnimatorStateTester to run Awake sets this array for every instance.
	/// </summary>
	public static Animator[] animatorList;

	private void Awake()
	{
		animatorList = this.GetComponentsInChildren<Animator>();
		parameters = new List<MyDictionary>();

		foreach (var animator in animatorList)
		{
			foreach (var value in animator.parameters)
			{
				// Here contains being true means the name is not yet listed and should be added.
				bool contains = true;
				foreach (var values in parameters)
				{
					if (values.name == value.name)
					{
						contains = false;
					}
				}

				if (contains)
				{
					parameters.Add(new MyDictionary() { name = value.name, val = false });
				}
			}
		}
	}

	private void Update()
	{
		foreach (var parameter in parameters)
		{
			// The toggle stays true after this, so the reset and set below run again every frame.
			if (parameter.val == true)
			{
				foreach (var animator in animatorList)
				{
					foreach (var values in animator.parameters)
					{
						if (values.type == AnimatorControllerParameterType.Bool)
						{
							animator.SetBool(values.name, false);
						}
					}

					foreach (var other in parameters)
					{
						if (other.name != parameter.name)
						{
							other.val = false;
						}
					}

					animator.SetBool(parameter.name, true);
					// The break means only the first animator in the list is updated.
					break;
				}
			}
		}
	}
}
