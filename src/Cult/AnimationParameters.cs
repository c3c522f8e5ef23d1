/*
 * Lazily builds and caches Animator parameter hashes for two enums, with each array indexed by the
 * enum's integer value. Each property getter fills its array on first read. GetPersonHash and
 * GetSpecialIdleHash then just index into the cached array, so callers pass an enum instead of
 * hashing a string each time.
 */
using System;
using Boo.Lang;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cult
{
	public static class AnimationParameters
	{
		private static int[] _personHashes;
		private static int[] _specialIdleHashes;

		private static bool _personHashesInitialized;
		private static bool _specialIdleHashesInitialized;

		public static int[] PersonHashes
		{
			get
			{
				// The flag is set before the array is filled, and the build runs only on the first
				// read.
				if (!_personHashesInitialized)
				{
					_personHashesInitialized = true;
					InitializePersonHashes();
				}

				return _personHashes;
			}
		}

		public static int[] SpecialIdleHashes
		{
			get
			{
				if (!_specialIdleHashesInitialized)
				{
					_specialIdleHashesInitialized = true;
					IntitializeSpecialIdleHashes();
				}

				return _specialIdleHashes;
			}
		}

		private static void InitializePersonHashes()
		{
			var enumType = typeof(EAnimationParameter);
			var enumNames = Enum.GetNames(enumType);
			// The array length is the number of names and each hash is stored at its member's
			// integer value, so values must run from 0 to n-1 without gaps or storing throws.
			_personHashes = new int[enumNames.Length];

			foreach (string enumName in enumNames)
			{
				var enumVal =
					(EAnimationParameter)Enum.Parse(typeof(EAnimationParameter), enumName);
				// The hash comes from the member's name, so animator parameters must be named
				// exactly like the enum members.
				int parameterHash = Animator.StringToHash(enumName);
				_personHashes[(int)enumVal] = parameterHash;
			}
		}

		private static void IntitializeSpecialIdleHashes()
		{
			var enumType = typeof(ECitizensSpecialIdle);
			var enumNames = Enum.GetNames(enumType);
			_specialIdleHashes = new int[enumNames.Length];

			foreach (string enumName in enumNames)
			{
				var enumVal =
					(ECitizensSpecialIdle)Enum.Parse(typeof(ECitizensSpecialIdle), enumName);
				// Same rule as for the person hashes: parameter names must match the
				// ECitizensSpecialIdle member names.
				int parameterHash = Animator.StringToHash(enumName);
				_specialIdleHashes[(int)enumVal] = parameterHash;
			}
		}

		public static int GetPersonHash(EAnimationParameter animationParameter)
		{
			return PersonHashes[(int)animationParameter];
		}

		public static int GetSpecialIdleHash(ECitizensSpecialIdle specialIdle)
		{
			return SpecialIdleHashes[(int)specialIdle];
		}
	}
}
