namespace Cult
{
    /// <summary>
    /// Auto-convert toggle named for the prophet. What set it apart from AutoConvert is not
    /// recoverable, so it behaves as AutoConvert; ActionDescriptors has no entry for
    /// AutoConvertProphet, so it runs as AutoConvert (type and descriptor) to be constructible at all.
    /// </summary>
    public class AutoConvertProphet : AutoConvert
    {
        public AutoConvertProphet(OnMapObject actingOnMapObject, PossibleActions actionType)
            : base(actingOnMapObject, PossibleActions.AutoConvert)
        {
        }
    }
}
