
/*
 * Asset holding one string per grade, from C, B, A and S through R.
 */
namespace Quaretra.Network.Model.Asset
{
    public class ThemeTypeData : IAsset
    {
        public string gradeC;
        public string gradeB;
        public string gradeA;
        public string gradeS;
        public string gradeR;
    }
}
