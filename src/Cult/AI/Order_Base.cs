using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Apex.Utilities;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	
	/// <summary>
	/// Base class for order actions. IssueOrderToGroup writes the given order to the AIOrder of
	/// each squad member that is a PersonObject, and skips other members.
	/// </summary>
	public abstract class Order_Base : Apex.AI.ActionBase
	{
		protected void IssueOrderToGroup(OrderType order, AiSquad aiSquad) {
			aiSquad.Squad.UseOnAll(member => {
				PersonObject personObject = member as PersonObject;
				if (personObject != null) {
					personObject.AIOrder = order;
				}
			});
		}
	}
}
