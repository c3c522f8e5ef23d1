/*
 * A detail trigger for the money resource that supplies a translated name and description under
 * the CrypoCurrency keys and the Resource category.
 */
namespace Cult
{
	public class MoneyDetailTrigger : DetailTrigger
	{
		public override string Title => GameFlowController.i.translationTool.GetText("Resource|CrypoCurrency|Name");

		protected override ECategoryEntry CategoryEntry => ECategoryEntry.Resource;

		public override string Description => GameFlowController.i.translationTool.GetText("Resource|CrypoCurrency|Desc1");
	}
}
