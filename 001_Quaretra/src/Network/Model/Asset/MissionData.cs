
/*
 * Mission asset pairing a MissionType with a conditionScript string.
 */
namespace Quaretra.Network.Model.Asset
{
    public class MissionData : IAsset
    {
        public MissionType type;
        public string conditionScript;
	}
}
