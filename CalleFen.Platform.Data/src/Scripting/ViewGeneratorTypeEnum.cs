/*
 * Lists four view generator kinds: standard and keyset, each with a digest variant.
 */
namespace CalleFen.Platform.Data.Scripting
{
    #region ViewGeneratorTypeEnum


    public enum ViewGeneratorTypeEnum
    {
        Standard,
        Keyset,
        StandardDigest,
        KeysetDigest
    }


    #endregion
}
