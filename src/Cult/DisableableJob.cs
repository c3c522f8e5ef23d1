/*
 * Job base that adds a serialized disabled flag for subclasses to read.
 */
using UnityEngine;

namespace Cult
{
    public class DisableableJob : Job
    {
        [SerializeField] protected bool _jobDisabled;
        public DisableableJob()
        {
        }
    }
}
