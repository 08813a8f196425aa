// Stand-in for the namespace BELMEVEL_Reporting_Services of the SRS host program, which loads this library:
// ZalvoTor.cs imports it and uses nothing from it, so it holds nothing that is called.
namespace BELMEVEL_Reporting_Services
{
    internal static class Host
    {
    }
}
