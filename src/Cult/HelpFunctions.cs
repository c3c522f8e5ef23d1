/*
 * Returns the name of the method an Action delegate targets.
 */
using System;
using UnityEngine;

namespace Cult {
    public static class HelpFunctions {
        public static string LogMethodName(Action act) {
            return act.Method.Name;
        }
    }
}
