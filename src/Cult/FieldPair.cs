/*
 * Empty component, marked obsolete, with no fields or behaviour.
 */
using UnityEngine;

namespace Cult
{
	[System.Obsolete]
	public class FieldPair : MonoBehaviour
	{
	}
}
