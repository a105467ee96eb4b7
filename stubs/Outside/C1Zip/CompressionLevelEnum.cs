/*
 * Stands for CompressionLevelEnum of the ComponentOne Zip library (namespace C1.C1Zip): the
 * compression C1ZipFile gives the entries it writes.
 */
namespace C1.C1Zip
{
    public enum CompressionLevelEnum
    {
        DefaultCompression,
        BestSpeed
    }
}
