/*
 * FromSaveFile is value 0, so fields of this type default to it.
 */
namespace Cult
{
    public enum EDebugCreedChoices
    {
        FromSaveFile,
        Cryptocommandments,
        Neuromisticism,
        Cyberocultism
    }
}
