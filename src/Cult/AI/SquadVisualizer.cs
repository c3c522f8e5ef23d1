/*
 * Marked obsolete; all four Unity message methods have empty bodies, so the component draws and
 * updates nothing.
 */
using System;
using UnityEngine;

namespace Cult.AI
{
    [Obsolete]
    public sealed class SquadVisualizer : MonoBehaviour
    {
        private void OnEnable()
        {
        }

        private void Update()
        {
        }


        private void OnGUI()
        {
        }

        private void OnDrawGizmosSelected()
        {
        }
    }
}
