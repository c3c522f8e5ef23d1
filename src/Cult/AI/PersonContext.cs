/*
 * Per-person AI context that extends the computer player's context with the person's movement
 * unit, path buffers, skill targets and an opportunity search. A registered callback follows the
 * person's cult changes so that ComputerPlayer stays current. CalculateNearestOpportunity scans
 * the player's observations for the closest revealed object that fits. WaitForOpportunity and
 * IsWaitingForOpportunity together form a timed wait.
 */
using System;
using System.Collections.Generic;
using Apex.Units;
using UnityEngine;

namespace Cult.AI
{
	public class PersonContext : NonHumanPlayerContext
	{
		/// <summary>
		/// The base receives the player cast with as, so ComputerPlayer is null when the cult's
		/// player is not a computer player.
		/// </summary>
		public PersonContext(PersonObject personObject) : base(personObject.Cult.player as ComputerPlayer)
		{
			this.personObject = personObject;
			// Awake is called when the movement unit does not exist yet, so that unit is set
			// before it is read on the next line.
			if (personObject.MovementCommander.unit == null)
			{
				personObject.MovementCommander.Awake();
			}
			this.unit = personObject.MovementCommander.unit;
			this.sampledPositions = new List<Vector3>(1024);
			this.waypoints = new Queue<Vector3>(5);
			this.personObject.RegisterOnCultChanged(new Action<Cult>(this.OnCultChanged));
			this.skillsData = new SkillsData();
		}

		public OnMapObject NearestOpportunity { get; private set; }

		public GameMechanicsParameters.TimePeriods TimePeriods
		{
			get
			{
				// Cached on first read from the game flow controller's mechanics parameters.
				if (this._timePeriods == null)
				{
					this._timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
				}
				return this._timePeriods;
			}
		}

		internal bool IsWaitingForOpportunity
		{
			get
			{
				// The timestamp starts at float.MinValue, so this is false until
				// WaitForOpportunity runs. With a wait of 5 started at time 100, it is true at 103
				// and false from 105.
				return CGC.time - this._waitForOpportunityTimestamp < this.TimePeriods.aiWaitForOpportunity;
			}
		}

		internal override AiSquad AiSquad
		{
			get
			{
				return this.personObject.myAiSquad;
			}
		}

		internal override Transform Transform
		{
			get
			{
				return this.personObject.transform;
			}
		}

		~PersonContext()
		{
			// A new delegate for the same instance and method compares equal, so this removes the
			// one registered in the constructor.
			this.personObject.UnregisterOnCultChanged(new Action<Cult>(this.OnCultChanged));
		}

		private void OnCultChanged(Cult newCult)
		{
			this.ComputerPlayer = (newCult.player as ComputerPlayer);
		}

		private bool PossibleConvertTarget(OnMapObject actingObject, OnMapObject mapObject)
		{
			// A valid convert target belongs to another cult, is not a building, is neutral, and
			// has a descriptor that allows Convert while neutral.
			return !(mapObject.Cult == actingObject.Cult) && !(mapObject is Building) && mapObject.Cult == global::Cult.Cult.NeutralCult() && mapObject.DescriptorOfThisObject.WhatCanBeDoneToMeIfImNeutral.Contains(Interaction.Interactions.Convert);
		}

		private void ProphetCalculateNearestOpportunity()
		{
			bool flag = true;
			float nearestSqrDistance = float.MaxValue;
			if (flag)
			{
				foreach (OnMapObjectObservation onMapObjectObservation in base.ComputerPlayer.Observations)
				{
					// Only observations at positions revealed to the person's player are
					// considered.
					if (CGC.i.IsPositionRevealedByFaction(onMapObjectObservation.OnMapObject.transform.position, this.personObject.Cult.player))
					{
						float sqrMagnitude = (onMapObjectObservation.OnMapObject.transform.position - this.personObject.transform.position).sqrMagnitude;
						if (sqrMagnitude < nearestSqrDistance && this.PossibleConvertTarget(this.personObject, onMapObjectObservation.OnMapObject))
						{
							nearestSqrDistance = sqrMagnitude;
							this.NearestOpportunity = onMapObjectObservation.OnMapObject;
						}
					}
				}
			}
		}

		public void CalculateNearestOpportunity()
		{
			Interaction.Interactions interactionType = this.personObject.defaultInteraction.InteractionType;
			// Cleared first so that it stays null when no observation qualifies.
			this.NearestOpportunity = null;
			if (this.personObject.IsProphet)
			{
				this.ProphetCalculateNearestOpportunity();
				return;
			}
			float nearestSqrDistance = float.MaxValue;
			foreach (OnMapObjectObservation onMapObjectObservation in base.ComputerPlayer.Observations)
			{
				if (CGC.i.IsPositionRevealedByFaction(onMapObjectObservation.OnMapObject.Position, this.personObject.Cult.player))
				{
					float sqrMagnitude = (onMapObjectObservation.OnMapObject.transform.position - this.personObject.transform.position).sqrMagnitude;
					// A candidate must be closer than the best so far and must be something the
					// person would use its default interaction on. Because the comparison is
					// strict, the first of two equally near objects is kept.
					if (sqrMagnitude < nearestSqrDistance && this.personObject.WhatShouldIDoToYou(onMapObjectObservation.OnMapObject) == interactionType)
					{
						nearestSqrDistance = sqrMagnitude;
						this.NearestOpportunity = onMapObjectObservation.OnMapObject;
					}
				}
			}
		}

		public OnMapObject target { get; private set; }

		public IUnitFacade unit { get; private set; }

		public IList<Vector3> sampledPositions { get; private set; }

		public Queue<Vector3> waypoints { get; private set; }

		public Vector3? guardTarget { get; set; }

		public Vector3? moveTarget { get; set; }

		internal override Vector3 Position
		{
			get
			{
				return this.personObject.Position;
			}
		}

		internal void WaitForOpportunity()
		{
			this._waitForOpportunityTimestamp = CGC.time;
		}

		internal readonly PersonObject personObject;

		internal SkillsData skillsData;

		private GameMechanicsParameters.TimePeriods _timePeriods;

		internal Vector3 lastApexScanPosition = new Vector3(0f, 0f, 0f);

		/// <summary>
		/// float.MinValue marks that no wait has started.
		/// </summary>
		private float _waitForOpportunityTimestamp = float.MinValue;
	}
}
