/*
 * Reads typed game configuration values from Storage<long, GameConfigData> by key, falling back to
 * a default supplied by the caller. Each type has a pair of overloads: one takes the GameConfig
 * enum, casts it to long and forwards, and the other does the lookup. Integer-like readers try
 * integerValue before floatValue, while float and double readers reverse that order. Strings need
 * a non-empty stringValue, booleans need booleanValue, and colors take integerValue or a hex
 * stringValue. Each miss is logged as a warning with the key and the default, and exceptions are
 * caught and logged, so every call returns a value.
 */
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;
using Ext.Unity3D;
using UnityEngine;

namespace Quaretra
{
    public static class ConfigControl
    {
        /// <summary>
        /// The overload is chosen by the type of defaultValue, so a literal 5 selects this int
        /// version and 5L selects the long one.
        /// </summary>
        static public int GetSafe(int defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);         
        }

        /// <summary>
        /// Looks up the entry, returns integerValue when it is set, and otherwise returns
        /// floatValue truncated to int. When neither is set, or the entry is missing, it logs and
        /// returns defaultValue.
        /// </summary>
        static public int GetSafe(int defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key); 
                if (gameConfigData != null)
                {
                   
                    if (gameConfigData.integerValue != null)
                    {
                        return (int)gameConfigData.integerValue;
                    }
                    else if (gameConfigData.floatValue != null)
                    {
                        // The float is truncated toward zero, so 2.9 becomes 2 and -2.9 becomes
                        // -2.
                        int tmp = (int)(float)gameConfigData.floatValue;
                        return tmp;
                    }
                    // Reached when the entry exists but neither numeric field is set. Control
                    // falls through to return the default.
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                // Any lookup or conversion exception is logged instead of propagating, and the
                // default is returned.
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;            
        }

        /// <summary>
        /// Forwards the enum key as a long, the same way the int overload does.
        /// </summary>
        static public long GetSafe(long defaultValue, GameConfig key)
        {            
            return GetSafe(defaultValue, (long)key);
        }

        /// <summary>
        /// Same lookup order as the int version, with a float value truncated toward zero into a
        /// long.
        /// </summary>
        static public long GetSafe(long defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (gameConfigData.integerValue != null)
                    {
                        return (long)gameConfigData.integerValue;
                    }
                    else if (gameConfigData.floatValue != null)
                    {
                        long tmp = (long)(float)gameConfigData.floatValue;
                        return tmp;
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;
        }

        /// <summary>
        /// Forwards the enum key as a long to the short reader below.
        /// </summary>
        static public short GetSafe(short defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);
        }

        /// <summary>
        /// Same lookup order as the int version, narrowing the chosen value to short. A float such
        /// as 7.8 is truncated to 7.
        /// </summary>
        static public short GetSafe(short defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (gameConfigData.integerValue != null)
                    {
                        return (short)gameConfigData.integerValue;
                    }
                    else if (gameConfigData.floatValue != null)
                    {
                        short tmp = (short)(float)gameConfigData.floatValue;
                        return tmp;
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;
        }

        #region Float
        static public float GetSafe(float defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);
        }

        /// <summary>
        /// Checks floatValue first and falls back to integerValue. The integer passes through int
        /// before widening, so 3 becomes 3.0f.
        /// </summary>
        static public float GetSafe(float defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (gameConfigData.floatValue != null)
                    {
                        return (float)gameConfigData.floatValue;
                    }
                    else if (gameConfigData.integerValue != null)
                    {
                        float tmp = (int)gameConfigData.integerValue;
                        return tmp;
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.floatValue.HasValue = false\nGameConfigData.integerValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;
        }
        #endregion

        #region Double
        static public double GetSafe(double defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);
        }

        /// <summary>
        /// Same order as the float version. The float field is read through a float cast and then
        /// widened to double, so the result holds the stored float's precision.
        /// </summary>
        static public double GetSafe(double defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (gameConfigData.floatValue != null)
                    {
                        // For example, a stored 0.1f comes back as the double nearest that float,
                        // not as exactly 0.1.
                        return (float)gameConfigData.floatValue;
                    }
                    else if (gameConfigData.integerValue != null)
                    {
                        double tmp = (int)gameConfigData.integerValue;
                        return tmp;
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.floatValue.HasValue = false\nGameConfigData.integerValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;
        }
        #endregion

        #region String
        static public string GetSafe(string defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);
        }

        /// <summary>
        /// A stored empty string counts as missing, so both null and empty return defaultValue
        /// after a warning.
        /// </summary>
        static public string GetSafe(string defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (!string.IsNullOrEmpty(gameConfigData.stringValue))
                    {
                        return gameConfigData.stringValue;
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.stringValue = null or empty\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;
        }
        #endregion

        #region Boolean
        static public bool GetSafe(bool defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);
        }

        /// <summary>
        /// Only booleanValue is consulted. Numeric or string fields are never converted to bool, so
        /// an entry holding only them yields the default.
        /// </summary>
        static public bool GetSafe(bool defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (gameConfigData.booleanValue != null)
                    {
                        return (bool)gameConfigData.booleanValue;
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.booleanValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            return defaultValue;
        }
        #endregion

        #region Color
        static public Color32 GetSafe(Color32 defaultValue, GameConfig key)
        {
            return GetSafe(defaultValue, (long)key);            
        }

        /// <summary>
        /// Checks integerValue first, reinterpreted as uint before ToColor32. Otherwise stringValue
        /// is parsed as base-16, so "FF" parses to 255 before conversion.
        /// </summary>
        static public Color32 GetSafe(Color32 defaultValue, long key)
        {
            try
            {
                var gameConfigData = Storage<long, GameConfigData>.Find(key);
                if (gameConfigData != null)
                {

                    if (gameConfigData.integerValue != null)
                    {
                        return ((uint)gameConfigData.integerValue).ToColor32();
                    }
                    else if (!string.IsNullOrEmpty(gameConfigData.stringValue))
                    {
                        // A malformed hex string makes Convert.ToUInt32 throw. The catch below
                        // logs it and the default color is returned.
                        return System.Convert.ToUInt32(gameConfigData.stringValue, 16).ToColor32();
                    }
                    Ext.Debugging.DebugX.LogWarning("GameConfigData.integerValue.HasValue = false\nGameConfigData.stringValue = null or empty\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }
                else
                {
                    Ext.Debugging.DebugX.LogWarning("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
                }                
            }
            catch (System.Exception e)
            {
                Ext.Debugging.DebugX.LogWarning(e);
            }
            // Also reached when the entry lacks both integerValue and a non-empty stringValue.
            return defaultValue;
        }
        #endregion
    }
}
