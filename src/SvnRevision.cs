/*
 * Holds build metadata as string constants; Constants parses BUILD_DATE from here when it
 * initializes.
 */
namespace MoteTestConfig2
{
    public class SvnRevision
    {
        public const string REVISION = "4499";
        public const string MODIFIED = "0";
        public const string REPOSITORY_URL = "svn://svn.example/SVNBioWear/trunk/BioWear/CGM/Nordic/Mote/Verify/MoteTestConfig2";
        public const string REPOSITORY_DATE = "2021/09/21 14:21:43";
        public const string BUILD_DATE = "2021/09/21 14:32:34";
    }
}
