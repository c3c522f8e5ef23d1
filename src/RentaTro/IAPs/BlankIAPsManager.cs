/*
 * IAP backend whose Initialize and Buy do nothing, so no purchase ever completes.
 */
namespace RentaTro.IAPs
{
	public class BlankIAPsManager : IAPsManager
	{
		public override void Initialize()
		{
		}

		public override void Buy(string storeProductId)
		{
		}
	}
}
