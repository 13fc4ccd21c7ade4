using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

namespace CubedSnake {
    /// <summary>
    /// Small helpers the scripts share: analytics, ads, application state, PNG headers, cube faces
    /// and collections.
    /// </summary>
    public static class Utils {
        private static readonly byte[] pngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        public static bool IsAdSupported {
            get {
                return Advertisement.isSupported;
            }
        }

        public static bool IsShowingAd {
            get {
                return Advertisement.isShowing;
            }
        }

        /// <summary>
        /// A dedicated server runs in batch mode.
        /// </summary>
        public static bool IsServer {
            get {
                return Application.isBatchMode;
            }
        }

        public static void AnalyticsEvent(string name) {
            if (!SaveGame.Instance.DisableCollectingAnonymousData) {
                Analytics.CustomEvent(name);
            }
        }

        public static void AnalyticsEvent(string name, IDictionary<string, object> eventData) {
            if (!SaveGame.Instance.DisableCollectingAnonymousData) {
                Analytics.CustomEvent(name, eventData);
            }
        }

        public static void ShowAd() {
            Advertisement.Show();
        }

        public static void Quit() {
            Application.Quit();
        }

        /// <summary>
        /// Reads the PNG signature and the IHDR chunk that must follow it. Width and height are
        /// big-endian; the colour type picks the format (with alpha RGBA32, else RGB24).
        /// </summary>
        public static bool ParsePNGHeader(byte[] bytes, out int width, out int height, out TextureFormat format) {
            bool result = false;

            width = 0;
            height = 0;
            format = TextureFormat.RGBA32;

            // Signature (8), chunk length (4), chunk type (4), IHDR data (13).
            if (bytes != null && bytes.Length >= 29) {
                result = true;

                for (int i = 0; i < pngSignature.Length; i++) {
                    if (bytes[i] != pngSignature[i]) {
                        result = false;
                    }
                }

                if (result && ReadBigEndian(bytes, 8) == 13 && bytes[12] == 'I' && bytes[13] == 'H' && bytes[14] == 'D' && bytes[15] == 'R') {
                    width = ReadBigEndian(bytes, 16);
                    height = ReadBigEndian(bytes, 20);

                    switch (bytes[25]) {
                        case 0:
                        case 2:
                        case 3:
                            format = TextureFormat.RGB24;
                            break;

                        case 4:
                        case 6:
                            format = TextureFormat.RGBA32;
                            break;

                        default:
                            result = false;
                            break;
                    }

                    if (width <= 0 || height <= 0) {
                        result = false;
                    }
                } else {
                    result = false;
                }

                if (!result) {
                    width = 0;
                    height = 0;
                    format = TextureFormat.RGBA32;
                }
            }

            return result;
        }

        private static int ReadBigEndian(byte[] bytes, int offset) {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }

        /// <summary>
        /// Tells whether both points lie on the same face of the cube whose faces sit at +/-size on
        /// each axis. With round the coordinates are first rounded to whole cells.
        /// </summary>
        public static bool IsMatchingPlane(Vector3 a, Vector3 b, float size, bool round) {
            if (round) {
                a = new Vector3(Mathf.Round(a.x), Mathf.Round(a.y), Mathf.Round(a.z));
                b = new Vector3(Mathf.Round(b.x), Mathf.Round(b.y), Mathf.Round(b.z));
            }

            return IsMatchingCoordinate(a.x, b.x, size) || IsMatchingCoordinate(a.y, b.y, size) || IsMatchingCoordinate(a.z, b.z, size);
        }

        private static bool IsMatchingCoordinate(float a, float b, float size) {
            return (a == size && b == size) || (a == -size && b == -size);
        }

        public static T GetRandomEnumItem<T>() where T : Enum {
            T[] values = (T[])Enum.GetValues(typeof(T));

            return values[UnityEngine.Random.Range(0, values.Length)];
        }

        public static T[] ToArray<T>(ICollection<T> collection) {
            T[] result = new T[collection.Count];

            collection.CopyTo(result, 0);

            return result;
        }
    }
}
