// Stand-in for the host terminal's licence check, which asks a licence server that can't be had here:
// it refuses every module.
namespace Resto.Front.Api
{
    public static class LicenseCheck
    {
        public static bool IsLicensed(int moduleId)
        {
            return false;
        }
    }
}
