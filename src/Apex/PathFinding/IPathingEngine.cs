/*
 * Processes a path request either in one call or as an IEnumerator, which a Unity coroutine can
 * run over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using Apex.Extensions;
using Apex.Services;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.PathFinding
{
    public interface IPathingEngine
    {
        void ProcessRequest(IPathRequest request);

        IEnumerator ProcessRequestCoroutine(IPathRequest request);
    }

}
