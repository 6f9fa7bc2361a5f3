/*
 * Empty class holding no members or behaviour.
 */
namespace IXRIRIO.GrafPro.HwUtils.UploadViaFtp
{
    class UploadFiles_6611andNewer
    {
    }
}
