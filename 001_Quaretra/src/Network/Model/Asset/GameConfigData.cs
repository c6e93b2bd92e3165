
/*
 * IAsset64 config entry with a string value and nullable integer, float and boolean values.
 */
namespace Quaretra.Network.Model.Asset
{
    public class GameConfigData : IAsset64
    {
        public string stringValue;
        public int? integerValue;
        public float? floatValue;
        public bool? booleanValue;
    }
}
