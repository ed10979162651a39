/*
 * Static helpers for the cross-promotion code. They cover calls into a native Android Java class
 * and a PNG image cache on disk. They also include dictionary setters that overwrite instead of
 * throwing on a duplicate key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DrariVo
{
    public class PalantirUtil
    {
        public static bool canOpenURL(string customURL)
        {
            // Always reports false, whatever URL is passed.
            return false;
        }

        public static bool isAppInstalled(string appBundleId)
        {
            // Each call creates a new AndroidJavaClass and calls a static Java method. These
            // helpers only work when running on Android.
            AndroidJavaClass ajc = new AndroidJavaClass("com.drarivo.palantir.Palantir");
            return ajc.CallStatic<bool>("isAppPackageFound", appBundleId);
        }

        public static string getExternalStoragePath()
        {
            AndroidJavaClass ajc = new AndroidJavaClass("com.drarivo.palantir.Palantir");
            return ajc.CallStatic<string>("getExternalStoragePath");
        }

        public static string getInternalStoragePath()
        {
            AndroidJavaClass ajc = new AndroidJavaClass("com.drarivo.palantir.Palantir");
            return ajc.CallStatic<string>("getInternalStoragePath");
        }

        public static void saveImageToCache(string imgName, Texture2D texture)
        {
            byte[] bytes = texture.EncodeToPNG();
            
            // The cache lives in persistentDataPath. The native internal storage path is used only
            // when that path is empty.
            var dirPath = Application.persistentDataPath;
            if(String.IsNullOrEmpty(dirPath))
            {
                dirPath = getInternalStoragePath();
            }
            // The image name becomes the file name. Callers use the bundle id, ".appicon." and
            // promoVer, so each promo version gets its own file.
            dirPath = System.IO.Path.Combine(dirPath, imgName);
            System.IO.File.WriteAllBytes(dirPath, bytes);
            Palantir.Instance.log("Image saved to: " + dirPath);
        }

        public static Texture2D getImageFromCache(string imgName)
        {
            var dirPath = Application.persistentDataPath;
            if (String.IsNullOrEmpty(dirPath))
            {
                dirPath = getInternalStoragePath();
            }
            dirPath = System.IO.Path.Combine(dirPath, imgName);
            // Returns null when the file doesn't exist, which sends callers to the download path.
            if (System.IO.File.Exists(dirPath))
            {
                byte[] fileData = System.IO.File.ReadAllBytes(dirPath);
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
                return tex;
            }
            return null;
        }

        public static void removeImageFromCache(string imgName)
        {
            var dirPath = Application.persistentDataPath;
            if (String.IsNullOrEmpty(dirPath))
            {
                dirPath = getInternalStoragePath();
            }
            dirPath = System.IO.Path.Combine(dirPath, imgName);
            // A missing file is ignored, and a failed delete is logged rather than thrown.
            if (System.IO.File.Exists(dirPath))
            {
                try
                {
                    System.IO.File.Delete(dirPath);
                }
                catch(Exception e)
                {
                    Palantir.Instance.log(e.Message);
                }
            }
        }

        /// <summary>
        /// Add string to a dict. Return true if success, otherwise, return false.
        /// </summary>
        public static bool safeAddStringToDict(Dictionary<string, string> dict, string key, string value)
        {
            if (dict == null)
            {
                return false;
            }

            // Stores the trimmed value. An existing key is overwritten instead of throwing as
            // Dictionary.Add would.
            if (dict.ContainsKey(key))
            {
                dict[key] = value.Trim();
            }
            else
            {
                dict.Add(key, value.Trim());
            }
            return true;
        }

        public static bool safeAddValueToDict<T>(Dictionary<string, T> dict, string key, T value)
        {
            // A null dictionary returns false and adds nothing. Otherwise the value is stored
            // untrimmed, and an existing key is overwritten.
            if (dict == null)
            {
                return false;
            }

            if (dict.ContainsKey(key))
            {
                dict[key] = value;
            }
            else
            {
                dict.Add(key, value);
            }
            return true;
        }
    }
}
