/*
 * Wraps a layer mask value together with lookups between layer names and numbers.
 */
namespace Apex.Services
{
    public interface ILayerMask
    {
        int value { get; set; }

        string LayerToName(int layer);

        int NameToLayer(string layerName);

        int GetMask(string[] layerNames);
    }
}
