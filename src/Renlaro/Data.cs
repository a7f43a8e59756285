/*
 * Holds game settings as static properties stored in PlayerPrefs. The ads, mute, effects and music
 * flags are stored as 0 or 1, and each getter writes its default the first time it is read.
 * TotalValue is a plain stored float. BestValue only accepts values at least as high as the stored
 * one. When DBG is true, each change is logged through GetLogString.
 */
using UnityEngine;
using RotaryHeart.Lib.SerializableDictionary;
using System.Xml.Serialization;

namespace Renlaro
{
    public class Data : MonoBehaviour
    {
        /// <summary>
        /// Turns on the Debug.Log calls in the setters.
        /// </summary>
        public static bool DBG = false;

        /// <summary>
        /// Static volumes that are not written to PlayerPrefs by this class.
        /// </summary>
        public static float SFXVolume = 1;
        public static float MusicVolume = 1;

        public static bool IsOpenAds
        {
            get
            {
                // Reading writes the default of 1, so the key exists after the first read.
                if (!PlayerPrefs.HasKey("MoIsOpenAds"))
                {
                        PlayerPrefs.SetInt("MoIsOpenAds", 1);
                }
                if (PlayerPrefs.GetInt("MoIsOpenAds", 1) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                if (value == true)
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Reklam gösterimi açıldı."));
                    PlayerPrefs.SetInt("MoIsOpenAds", 1);
                }
                else
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Reklam gösterimi kapatıldı."));
                    PlayerPrefs.SetInt("MoIsOpenAds", 0);
                }
            }
        }

        public static bool MuteAllSound
        {
            get
            {
                // The default here is 0, so sound starts unmuted.
                if (!PlayerPrefs.HasKey("MoMuteAllSound"))
                {
                        PlayerPrefs.SetInt("MoMuteAllSound", 0);
                }
                if (PlayerPrefs.GetInt("MoMuteAllSound", 0) == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            set
            {
                if (value == true)
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Tüm sesler kapatıldı."));
                    PlayerPrefs.SetInt("MoMuteAllSound", 1);
                }
                else
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Tüm sesler açıldı."));
                    PlayerPrefs.SetInt("MoMuteAllSound", 0);
                }
            }
        }

        public static bool GameSFX
        {
            get
            {
                if (!PlayerPrefs.HasKey("MoGameSFX"))
                {
                    PlayerPrefs.SetInt("MoGameSFX", 1);
                }
                if (PlayerPrefs.GetInt("MoGameSFX", 1) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                if (value == true)
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Oyun efekt sesleri açıldı."));
                    PlayerPrefs.SetInt("MoGameSFX", 1);
                }
                else
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Oyun efekt sesleri kapatıldı."));
                    PlayerPrefs.SetInt("MoGameSFX", 0);
                }
            }
        }

        public static bool GameMusic
        {
            get
            {
                if (!PlayerPrefs.HasKey("MoGameMusic"))
                {
                    PlayerPrefs.SetInt("MoGameMusic", 1);
                }
                if (PlayerPrefs.GetInt("MoGameMusic", 1) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            set
            {
                if (value == true)
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Oyun müzikleri açıldı."));
                    PlayerPrefs.SetInt("MoGameMusic", 1);
                }
                else
                {
                        if (DBG)
                            Debug.Log(GetLogString("Data", "Oyun müzikleri kapatıldı."));
                    PlayerPrefs.SetInt("MoGameMusic", 0);
                }
            }
        }

        public static float TotalValue
        {
            get
            {
                // A missing key reads as 0.
                return PlayerPrefs.GetFloat("TotalValue");
            }

            set
            {
                    if (Data.DBG)
                        Debug.Log(GetLogString("Data", "TotalValue değeri: " + value));

                    PlayerPrefs.SetFloat("TotalValue", value);
            }
        }

        public static float BestValue
        {
            get
            {
                return PlayerPrefs.GetFloat("BestValue");
            }

            set
            {
                // Equal values are also written. With 120 stored, setting 100 changes nothing and
                // setting 150 stores 150; a missing key reads as 0, so a first non-negative value
                // is always kept.
                if (value >= PlayerPrefs.GetFloat("BestValue"))
                {
                    if (Data.DBG)
                        Debug.Log(GetLogString("Data", "BestValue değeri: " + value));

                    PlayerPrefs.SetFloat("BestValue", value);
                }
                else
                {
                    if (Data.DBG)
                        Debug.Log(GetLogString("Data", "BestValue değeri değiştirilMEdi!"));
                }
            }
        }

        /// <summary>
        /// Builds a log line tagged with className.
        /// </summary>
        public static string GetLogString(string className, string logDetail)
        {
            // Example: ("Data", "x") gives "[ RenlaroSDK ][ Data ] x".
            return string.Format("[ RenlaroSDK ][ {0} ] {1}", className, logDetail);
        }
    }
}
