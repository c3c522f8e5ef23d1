/*
 * A detail trigger for the population resource that supplies translated name and description keys
 * and the Resource category.
 */
namespace Cult
{
	public class PeopleDetailTrigger : DetailTrigger
	{
		public override string Title => GameFlowController.i.translationTool.GetText("Resource|Population|Name");

		protected override ECategoryEntry CategoryEntry => ECategoryEntry.Resource;

		public override string Description => GameFlowController.i.translationTool.GetText("Resource|Population|Desc1");
	}
}
