/*
 * Subscribes to navigation event messages on the message bus when enabled, and logs each received
 * event's entity and event code at error level.
 */
using Apex;
using Apex.Messages;
using Apex.Services;
using Apex.Steering.Components;
using UnityEngine;

namespace Cult
{
	[ApexComponent("Behaviours")]
	public class ApexMovement : MonoBehaviour, IHandleMessage<UnitNavigationEventMessage> {
		private void OnEnable() {
			GameServices.messageBus.Subscribe<UnitNavigationEventMessage>(this);
		}

		public void Handle(UnitNavigationEventMessage message) {
			Debug.LogError($"Unit - {message.entity} - message event: {message.eventCode}");
		}
	}
}
