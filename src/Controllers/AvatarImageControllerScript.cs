/*
 * Shows an avatar picture in an Image, keyed by a UUID string. Setting GlobalUUID first drops any
 * download in progress. It then builds the sprite at once from a cached texture, or starts a WWW
 * request for the master server's avatar URL. Update polls that request. When it is done, Update
 * checks the PNG header, loads the bytes into a new texture, caches it under the UUID and makes
 * the sprite, then disposes the request whether or not this worked. Disabling the component also
 * drops the request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Controllers
{
    public class AvatarImageControllerScript : MonoBehaviour
    {
        [SerializeField]
        private Image avatarImage;

        private string globalUUID;
        private WWW www;

        protected string GlobalUUID
        {
            get
            {
                // Never returns null: an unset UUID reads as an empty string.
                if (globalUUID == null)
                {
                    globalUUID = string.Empty;
                }

                return globalUUID;
            }
            set
            {
                // A null assignment is ignored, leaving the current UUID and any running request
                // untouched.
                if (value != null)
                {
                    globalUUID = value;
                    DisposeWWW();

                    var texture = TexturesCache.Get(globalUUID, mipChain: false);
                    if (texture == null)
                    {
                        try
                        {
                            www = new WWW(CubedSnakeMasterServer.GetAvatarURL(globalUUID));
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                        }
                    }
                    else
                    {
                        CreateSprite(texture);
                    }
                }
            }
        }

        private void DisposeWWW()
        {
            if (www != null)
            {
                try
                {
                    www.Dispose();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }

                www = null;
            }
        }

        private void CreateSprite(Texture2D texture)
        {
            if (avatarImage != null)
            {
                // The sprite spans the whole texture with its pivot at the centre.
                avatarImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }

        private void OnDisable()
        {
            DisposeWWW();
        }

        private void Update()
        {
            if (www != null && www.isDone)
            {
                var bytes = www.bytes;

                int width, height;
                TextureFormat format;
                // Width, height and format come from the PNG header so the texture is made at that
                // size before LoadImage; bytes that fail the header check are skipped and only the
                // request is disposed.
                if (Utils.ParsePNGHeader(bytes, out width, out height, out format))
                {
                    var texture = new Texture2D(width, height, format, mipChain: false, linear: true);
                    if (texture.LoadImage(bytes))
                    {
                        TexturesCache.Add(GlobalUUID, texture, mipChain: false);
                        CreateSprite(texture);
                    }
                    else
                    {
                        // A texture whose bytes failed to load is destroyed rather than cached.
                        Destroy(texture);
                    }
                }

                DisposeWWW();
            }
        }
    }
}
