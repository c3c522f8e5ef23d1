/*
 * Keeps a person moving with an object it follows, either toward targets near that object or into
 * a formation around it. FollowedObject normally reads the person's ObjectAfter. For one second
 * after a client sets an order, it returns that client-side choice instead, so the order shows
 * before the server's value arrives. On the server, setting ObjectAfterOrdered also sets
 * FollowedObject, which attaches the person and tells a NetworkPlayer owner through
 * PickObjectAfterForClient. PositionInFlock picks a goal in order: a valid overridedLocation, then
 * a formation slot, then InBubbleFlockPosition; the steering helpers share random vectors that
 * only the server refreshes.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cult
{
	public abstract class FollowObjectStrategy : Strategy
	{
		protected FollowObjectStrategy(Person person) : base(person)
		{
		}

		/// <summary>
		/// Formation template: for attached person i, the slot is the followed object's position
		/// minus the localPosition of child i. PositionInFlock fills it from szykNormal when empty.
		/// </summary>
		public GameObject wbranySzyk;
		/// <summary>
		/// Server-side ordered object; FollowObjectWithOffsetStrategy reads this field directly.
		/// </summary>
		internal OnMapObject _objectAfterOrdered;
		/// <summary>
		/// Client-side order and its timestamp, used only by the one-second window in the
		/// FollowedObject getter.
		/// </summary>
		private OnMapObject _clientObjectAfterOrdered;
		private float _lastTimeObjectAfterOrdered;
		private Transform _transform;

		public OnMapObject FollowedObject
		{
			get
			{
				// Example: a client order at time 10.0 is returned for reads before 11.0; from
				// 11.0 on, the getter falls back to ObjectAfter.
				if (CGC.time - _lastTimeObjectAfterOrdered < 1f)
				{
					return _clientObjectAfterOrdered;

				}

				return _personObject.ObjectAfter;
			}
			set
			{
				if (value == null || value != null && value.canBeFollowed && _personObject.ObjectAfter != value)
				{
					// Null is always written, while a non-null value is written only if CanAttach
					// accepts the person. When it refuses, ObjectAfter keeps its old value, but
					// the network message below is still sent.
					if (value == null || value.CanAttach(_personObject))
					{
						_personObject.ObjectAfter = value;
					}

					// When the value is null, or ObjectAfter ended up null, the person's own netId
					// is sent in place of an object id.
					if (Server.IsServer && _personObject.Cult.player is NetworkPlayer)
					{
						if (value != null && _personObject.ObjectAfter != null)
						{
							(_personObject.Cult.player as NetworkPlayer).PickObjectAfterForClient(_personObject.netId, _personObject.ObjectAfter.netId, 1);
						}
						else
						{
							(_personObject.Cult.player as NetworkPlayer).PickObjectAfterForClient(_personObject.netId,
								_personObject.netId, 1);
						}
					}
				}
			}
		}

		public OnMapObject ObjectAfterOrdered
		{
			get
			{
				return _objectAfterOrdered;
			}
			set
			{
				// Null or unattachable orders are ignored on both server and client.
				if (value != null && value.CanAttach(_personObject))
				{
					// The server stores and applies the order at once. A client only records it
					// with a timestamp for the preview window in FollowedObject.
					if (Server.IsServer)
					{
						_objectAfterOrdered = value;
						FollowedObject = value;
					}
					else
					{
						_clientObjectAfterOrdered = value;
						_lastTimeObjectAfterOrdered = CGC.time;
					}
				}
			}
		}

		/// <summary>
		/// Random steering terms shared by all three position helpers and flattened to the XZ
		/// plane. The server redraws them once more than 10 seconds have passed since
		/// lastRandomization; clients keep whatever values they hold.
		/// </summary>
		float lastRandomization;
		Vector3 randomization;
		Vector3 randomizationAligment;
		Vector3 randomizationCohesion;
		Vector3 randomizationSeparation;

		/// <summary>
		/// The zero vector means no override, both here and in IsReactionForPlayersBehaviour.
		/// </summary>
		public Vector3 overridedLocation = new Vector3(0, 0, 0);

		public override void FindNextPosition()
		{
			if (_personObject.IsDead())
			{
				_personObject.MovementCommander.Stop();
			}

			// A target is approached only when three conditions hold: it is within visual range,
			// the person is within walkingAroundProphet of the followed object, and the target
			// lies within walkingAroundProphet plus 80% of the active interaction's activation
			// distance from that object. This keeps the person from leaving the followed object to
			// chase it.
			if (_personObject.Target != null && FollowedObject != null)
			{
				var proph = FollowedObject;
				float personDistanceFromTarget = (_personObject.Position - _personObject.Target.Position).magnitude;

				if (personDistanceFromTarget < _personObject.personStats.VisualRange)
				{
					if ((_personObject.Position - proph.Position).magnitude <
					    Distances.walkingAroundProphet)
					{
						if ((_personObject.Target.Position - proph.Position).magnitude <
						    (Distances.walkingAroundProphet + _person.ActiveInteraction.ActivationDistance*0.8f))
						{
							TryToSetDestination(_personObject.Target.Position, true);
						}
					}
				}
			}
		}

		protected override bool IsReactionForPlayersBehaviour()
		{
			return overridedLocation != new Vector3(0, 0, 0);
		}

		internal virtual Vector3 PositionInFlock()
		{
			if (wbranySzyk == null)
				wbranySzyk = GameFlowController.i.PrefabsManager.szyki.szykNormal;

			// With nothing followable, the person's current position is returned, so the person
			// stays where it is.
			if (FollowedObject == null || !FollowedObject.canBeFollowed)
				return _personObject.Position;

			// An override holds only while it stays within walkingAroundProphet of the followed
			// object. Once the object moves farther away, the override is cleared and the slot
			// logic below applies.
			if (overridedLocation != new Vector3(0, 0, 0))
			{
				if ((overridedLocation - FollowedObject.Position).magnitude < Distances.walkingAroundProphet)
				{
					return overridedLocation;
				}
				overridedLocation = new Vector3(0, 0, 0);
			}

			// The slot index is the person's index in attachedPeople, so the formation must have a
			// child at that index.
			for (var i = 0; i < FollowedObject.attachedPeople.Count; i++)
			{
				if (FollowedObject.attachedPeople[i] == _personObject)
				{
					return FollowedObject.Position - wbranySzyk.transform.GetChild(i).transform.localPosition;
				}
			}

			// Reached only when the person is not in the followed object's attachedPeople list.
			return InBubbleFlockPosition();
		}

		Vector3 InBubbleFlockPosition()
		{
			Vector3 offset = FollowedObject.Position - _personObject.Position;

			// Within walkingAroundProphet of the followed object, the person stays put.
			if(offset.sqrMagnitude < GameFlowController.i.GameMechanicsParameters.distances.walkingAroundProphet * GameFlowController.i.GameMechanicsParameters.distances.walkingAroundProphet)
				return _personObject.Position;

			// The checks below apply inside 9 units (81 squared). Near a followed person that has
			// a MovementCommander, the person stays. In front of the object (dot above 0.7, with
			// an unnormalised offset), the person sidesteps along the offset's part perpendicular
			// to forward. Example: forward (0,0,1) and offset (2,0,3) give a cross-of-cross result
			// of (2,0,0), so the person moves 10 units along x.
			if (offset.sqrMagnitude < 81f && FollowedObject is PersonObject && (FollowedObject as PersonObject).MovementCommander != null)
				return _personObject.Position;
			else if (offset.sqrMagnitude < 81f && Vector3.Dot(FollowedObject.transform.forward, _personObject.Position - FollowedObject.Position) > 0.7)
				return _personObject.Position + 5 * Vector3.Cross( Vector3.Cross( FollowedObject.transform.forward, _personObject.Position - FollowedObject.Position), FollowedObject.transform.forward);
			else if (offset.sqrMagnitude < 81f && Vector3.Dot(FollowedObject.transform.forward, _personObject.Position - FollowedObject.Position) > 0.1)
				return _personObject.Position;
			
			if (Server.IsServer && (CGC.time - lastRandomization > 10))
			{
				lastRandomization = CGC.time;
				randomization = Random.onUnitSphere;
				randomizationAligment = Random.onUnitSphere;
				randomizationCohesion = Random.onUnitSphere;
				randomizationSeparation = Random.onUnitSphere;

				randomization.y = 0;
				randomizationAligment.y = 0;
				randomizationCohesion.y = 0;
				randomizationSeparation.y = 0;
			}
			
			// Steering sums three terms. Offset is the pull toward the object plus cohesion
			// jitter. Alignment is the unit heading to the followed person's destination plus 0.2
			// jitter, weighted 3. Separation is weighted 25.
			Vector3 aligment = new Vector3(0, 0, 0);
			
			offset += randomizationCohesion;

			Vector3 separation = new Vector3(0, 0, 0);

			if (FollowedObject.GetComponent<PersonObject>() != null)
			{
				aligment =
					(((FollowedObject as PersonObject).MovementCommander.currentDestination - FollowedObject.Position)
						.normalized + randomizationAligment * 0.2f);
			}

			var attachedPeople = FollowedObject.GetComponent<OnMapObject>().attachedPeople;

			for (var i = 0; i < attachedPeople.Count; i++)
			{
				// People are compared by their person field, so only the person's own entry is
				// skipped.
				if (attachedPeople[i].person != _person)
				{
					separation += (_personObject.Position - attachedPeople[i].Position);
				}
			}

			// The zero check avoids dividing by zero when nobody else is attached or others share
			// the same spot. Dividing by the squared length leaves a length of 1/|s|, so the push
			// weakens as the spread grows. Example: sum (3,0,4) becomes (0.12,0,0.16) times the
			// attached count.
			if (separation.sqrMagnitude != 0f)
			{
				separation += randomizationSeparation;
				separation = (separation / separation.sqrMagnitude) * attachedPeople.Count;
			}

			Vector3 randomForce =
				aligment * 3 +
				offset +
				separation * 25;

			Vector3 destination = _personObject.Position + randomForce + randomization * 2;

			// A destination under 9 units away is dropped and the current position returned, which
			// damps small jittery moves.
			if ((destination - _personObject.Position).sqrMagnitude < 81 ||
			    (destination - _personObject.Position).sqrMagnitude < 81 &&
			    Vector3.Dot(FollowedObject.transform.forward, destination - FollowedObject.Position) > 0.7)
				return _personObject.Position;

			return destination;

		}

		/// <summary>
		/// Same steering as InBubbleFlockPosition, with three differences. There is no
		/// walkingAroundProphet check and no final 9-unit filter. The front sidestep uses Cross(up,
		/// forward), so it always moves 5 units to the followed object's right when the object is
		/// upright.
		/// </summary>
		Vector3 InTrianglePosition()
		{
			Vector3 offset = FollowedObject.Position - _personObject.Position;

			if (offset.sqrMagnitude < 81f && FollowedObject is PersonObject && (FollowedObject as PersonObject).MovementCommander != null)
				return _personObject.Position;
			else if (offset.sqrMagnitude < 81f && Vector3.Dot(FollowedObject.transform.forward, _personObject.Position - FollowedObject.Position) > 0.7)
				return _personObject.Position + 5 * Vector3.Cross(Vector3.up, FollowedObject.transform.forward);
			else if (offset.sqrMagnitude < 81f && Vector3.Dot(FollowedObject.transform.forward, _personObject.Position - FollowedObject.Position) > 0.1)
				return _personObject.Position;

			if (Server.IsServer && (CGC.time - lastRandomization > 10))
			{
				lastRandomization = CGC.time;
				randomization = Random.onUnitSphere;
				randomizationAligment = Random.onUnitSphere;
				randomizationCohesion = Random.onUnitSphere;
				randomizationSeparation = Random.onUnitSphere;

				randomization.y = 0;
				randomizationAligment.y = 0;
				randomizationCohesion.y = 0;
				randomizationSeparation.y = 0;
			}

			Vector3 aligment = new Vector3(0, 0, 0);

			offset += randomizationCohesion;

			Vector3 separation = new Vector3(0, 0, 0);

			if (FollowedObject.GetComponent<PersonObject>() != null)
			{
				aligment =
					(((FollowedObject as PersonObject).MovementCommander.currentDestination - FollowedObject.Position)
						.normalized + randomizationAligment * 0.2f);
			}

			var attachedPeople = FollowedObject.GetComponent<OnMapObject>().attachedPeople;

			for (var i = 0; i < attachedPeople.Count; i++)
			{
				if (attachedPeople[i].person != _person)
				{
					separation += (_personObject.Position - attachedPeople[i].Position);
				}
			}

			if (separation.sqrMagnitude != 0f)
			{
				separation += randomizationSeparation;
				separation = (separation / separation.sqrMagnitude) * attachedPeople.Count;
			}

			Vector3 randomForce =
				aligment * 3 +
				offset +
				separation * 25;

			return _personObject.Position + randomForce + randomization * 2;
		}

		/// <summary>
		/// Looser flock: it stops only within 3 units (9 squared) of a followed person, has no
		/// in-front checks, and weights separation by 100 instead of 25.
		/// </summary>
		Vector3 InFlockPosition()
		{
			Vector3 offset = FollowedObject.Position - _personObject.Position;

			if(offset.sqrMagnitude < 9f && FollowedObject is PersonObject && (FollowedObject as PersonObject).MovementCommander != null)
				return _personObject.Position;

			if (Server.IsServer && (CGC.time - lastRandomization > 10))
			{
				lastRandomization = CGC.time;
				randomization = Random.onUnitSphere;
				randomizationAligment = Random.onUnitSphere;
				randomizationCohesion = Random.onUnitSphere;
				randomizationSeparation = Random.onUnitSphere;


				randomization.y = 0;
				randomizationAligment.y = 0;
				randomizationCohesion.y = 0;
				randomizationSeparation.y = 0;
			}
			
			Vector3 aligment = new Vector3(0, 0, 0);

			offset += randomizationCohesion;

			Vector3 separation = new Vector3(0, 0, 0);

			if (FollowedObject.GetComponent<PersonObject>() != null)
			{
				aligment =
					(((FollowedObject as PersonObject).MovementCommander.currentDestination - FollowedObject.Position)
						.normalized + randomizationAligment*0.2f);
			}

			var attachedPeople = FollowedObject.GetComponent<OnMapObject>().attachedPeople;

			for (var i = 0; i < attachedPeople.Count; i++)
			{
				if (attachedPeople[i].person != _person)
				{
					separation += (_personObject.Position - attachedPeople[i].Position);
				}
			}

			if (separation.sqrMagnitude != 0f)
			{
				separation += randomizationSeparation;
				separation = (separation / separation.sqrMagnitude) * attachedPeople.Count;
			}

			Vector3 randomForce =
				aligment * 3 +
				offset +
				separation * 100;

			return _personObject.Position + randomForce+ randomization*2;

		}

		/// <summary>
		/// Leaving this strategy removes the person from its ObjectAfter's attachedPeople, which
		/// shifts the slot indices of the people listed after it.
		/// </summary>
		internal override void OnStrategyChange()
		{
			OnMapObject objectAfter = _personObject.ObjectAfter;

			if (objectAfter != null)
			{
				objectAfter.RemoveFromAttachedPeople(_personObject);
			}
		}
	}
}
