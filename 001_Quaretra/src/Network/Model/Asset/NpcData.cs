
/*
 * NPC asset giving a nickname key plus profile and nation codes.
 */
namespace Quaretra.Network.Model.Asset
{
    public class NpcData : IAsset
	{
		public long nickname;
		public short profile;
        public short nation;
	}
}
