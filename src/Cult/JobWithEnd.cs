/*
 * A job that exists both as a prototype and as spawned instances. Activating the prototype asks
 * the story controller to spawn an instance. Finishing an instance activates each outgoing item of
 * its flow, removes the instance from the controller and destroys its game object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Cult
{
	public class JobWithEnd : Job
	{
		protected string _flowOfThisJobID;
		
		public JobWithEnd myPrototype;
		internal bool thisIsPrototype = true;
		private FlowDescriptor _flowOfThisJob;
		public List<JobWithEnd> activeInstances = new List<JobWithEnd>();
		/// <summary>
		/// Setting a flow also caches its ID, which Load uses to look the flow up again. Setting
		/// null keeps the old ID.
		/// </summary>
		internal FlowDescriptor flowOfThisJob
		{
			get => _flowOfThisJob;
			set
			{
				_flowOfThisJob = value;
				if (value != null)
				{
					_flowOfThisJobID = _flowOfThisJob.ID;
				}
			}
		}

		public override void activate()
		{
			if (thisIsPrototype)
			{
				CGC.i.StoryControler.SpawnInstantiatedStory(this, false);
			}
		}

		public void jobFinished()
		{
			if (flowOfThisJob != null)
			{
				for (int i = 0; i < flowOfThisJob.outs.Count; i++)
				{
					// Each out is told which flow activated it before its activate call.
					flowOfThisJob.outs[i].fromFlowDescription = flowOfThisJob;
					flowOfThisJob.outs[i].activate();
				}

			}
			CGC.i.StoryControler.RemoveIntantiatedJob(this);
			RemoveInstance();
		}

		public virtual void RemoveInstance()
		{
			Object.Destroy(gameObject);
		}

		public override void Load(ES3File reader)
		{
			base.Load(reader);
			if (!string.IsNullOrEmpty(_flowOfThisJobID))
			{
				 var flow = CGC.i.StoryControler.FindFlowById(_flowOfThisJobID);
				 flowOfThisJob = flow;
				 myPrototype.descriptorOfThisObject.fromFlowDescription = flowOfThisJob;
			}
		}
	}
}
