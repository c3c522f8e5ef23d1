/*
 * A detail trigger for the faith resource that gives translated name and description keys and the
 * Resource category; the other panel sections stay empty.
 */
namespace Cult
{
	public class FaithDetailTrigger : DetailTrigger
	{
		public override string Title => GameFlowController.i.translationTool.GetText("Resource|Faith|Name");

		protected override ECategoryEntry CategoryEntry => ECategoryEntry.Resource;

		public override string Description => GameFlowController.i.translationTool.GetText("Resource|Faith|Desc1");
	}
}
