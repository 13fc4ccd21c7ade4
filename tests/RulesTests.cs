/*
 * Checks the rules the game's static services keep, each test running on the GameTest base. Input
 * is driven through Input.SetKey and Input.SetTouches, and time through Engine.Frame. Test assets
 * are made with ScriptableObject.CreateInstance, have private fields set with Engine.Set, and are
 * made loadable with Resources.Register. Assets registered this way are unregistered in a finally
 * block so they cannot leak into other tests. PNG headers are built in memory by Png, so the
 * parser can be fed both valid and broken input.
 */
using System.Collections.Generic;
using System.Linq;
using CubedSnake;
using CubedSnake.Data;
using CubedSnake.Objects;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

namespace Tests
{
    /// <summary>The rules the jobs rest on, in the game's static services and data.</summary>
    public class RulesTests : GameTest
    {
        /// <summary>The start of a PNG file: signature and IHDR chunk (its CRC not checked).</summary>
        public static byte[] Png(int width, int height, byte colorType)
        {
            // The layout is 8 signature bytes, a 4-byte length of 13, the chunk type, width and
            // height as big-endian 32-bit values (300 gives 0, 0, 1, 44), bit depth 8, the colour
            // type, then seven zero bytes, 33 bytes in all.
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
                (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
                (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, colorType, 0, 0, 0, 0, 0, 0, 0 };
            return png;
        }

        /// <summary>
        /// Loads the shipped inventory asset by name through the same path prefix that the
        /// test-made skin is registered under.
        /// </summary>
        private static InventoryItemObjectScript Item(string name)
        {
            return ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/" + name);
        }

        [Fact]
        public void InventorySelectsOnePerTypeAndRemovesOnlyOwnedItems()
        {
            // The assets hold one item per type: a second snake skin is made here.
            InventoryItemObjectScript gold = Item("GoldSnakeSkin");
            InventoryItemObjectScript red = Item("RedSnakeColor");
            // A second asset of type SnakeSkin is needed to show that selecting one skin deselects
            // the other.
            InventoryItemObjectScript other = ScriptableObject.CreateInstance<InventoryItemObjectScript>();
            other.name = "TestSnakeSkin";
            Engine.Set(other, "type", EInventoryItemType.SnakeSkin);
            Resources.Register("InventoryItems/TestSnakeSkin", other);
            try
            {
                // Removing an item that was never added is refused.
                Assert.False(Inventory.RemoveItem(gold));
                Inventory.AddItem(gold);
                Inventory.AddItem(red);
                Inventory.AddItem(other);
                // Gold and other are both SnakeSkin, so selecting other after gold leaves only
                // other selected. Red is a different type, so its selection survives.
                Inventory.SelectItem(gold, true);
                Inventory.SelectItem(red, true);
                Inventory.SelectItem(other, true);
                Assert.Equal(new[] { false, true, true }, new[] { gold, red, other }.Select(i => Inventory.Items[i].selected));

                // Removing the selected item also clears the selection for its type, and a second
                // removal finds nothing left and returns false.
                Assert.True(Inventory.RemoveItem(other));
                Assert.Null(Inventory.GetSelectedItem(EInventoryItemType.SnakeSkin));
                Assert.False(Inventory.RemoveItem(other));
                Assert.Same(red, Inventory.GetSelectedItem(EInventoryItemType.SnakeColorModifier));
            }
            finally
            {
                // Registering null removes the test skin again, even if an assertion above threw.
                Resources.Register("InventoryItems/TestSnakeSkin", null);
            }
        }

        [Fact]
        public void SkinMaterialIsTheSelectedSkinTintedByTheSelectedColour()
        {
            Material fallback = new Material(Shader.Find("Standard"));
            InventoryItemObjectScript gold = Item("GoldSnakeSkin");
            InventoryItemObjectScript red = Item("RedSnakeColor");
            InventoryItemObjectScript blue = Item("BlueStageColor");
            // With no skin selected, the exact fallback instance is returned.
            Assert.Same(fallback, Inventory.GetSkinMaterial(ESkinType.Snake, fallback));

            Inventory.AddItem(gold);
            Inventory.SelectItem(gold, true);
            // A selected skin with no colour modifier gives the skin's own material, not a copy.
            Assert.Same(gold.SkinMaterial, Inventory.GetSkinMaterial(ESkinType.Snake, fallback));

            Inventory.AddItem(red);
            Inventory.SelectItem(red, true);
            // Adding a colour modifier yields a new material tinted red, while the skin's asset
            // material keeps its white colour.
            Material tinted = Inventory.GetSkinMaterial(ESkinType.Snake, fallback);
            Assert.NotSame(gold.SkinMaterial, tinted);
            Assert.Equal((Color.red, Color.white), (tinted.color, gold.SkinMaterial.color));

            Inventory.AddItem(blue);
            Inventory.SelectItem(blue, true);
            // The Stage skin has no selected skin here, so the blue stage colour is applied to a
            // copy of the fallback, and the fallback stays white.
            Material stage = Inventory.GetSkinMaterial(ESkinType.Stage, fallback);
            Assert.NotSame(fallback, stage);
            Assert.Equal((blue.MaterialColor, Color.white), (stage.color, fallback.color));
        }

        [Fact]
        public void KeyboardTurnsComeFirstAndTouchesCountAsKeys()
        {
            Assert.Equal(ETurn.None, UniversalInput.Turn);
            Input.SetKey(KeyCode.S, true);
            Input.SetKey(KeyCode.A, true);
            // With S and A both held the turn is Down, even though A was pressed later. Held keys
            // are therefore resolved by a fixed priority, not by press order.
            Assert.Equal(ETurn.Down, UniversalInput.Turn);
            Input.SetKey(KeyCode.UpArrow, true);
            Assert.Equal(ETurn.Up, UniversalInput.Turn);
            Input.SetKey(KeyCode.UpArrow, false);
            Input.SetKey(KeyCode.S, false);
            // Once UpArrow and S are released, only A remains, giving Left.
            Assert.Equal(ETurn.Left, UniversalInput.Turn);

            // Clears the held keys so the touch checks start from no input.
            Engine.Reset();
            Assert.False(UniversalInput.AnyKey || UniversalInput.AnyKeyDown);
            // A stationary touch counts as a held key but not as a new press. A touch in the Began
            // phase, even alongside another touch, counts as a key down.
            Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
            Assert.True(UniversalInput.AnyKey);
            Assert.False(UniversalInput.AnyKeyDown);
            Input.SetTouches(new Touch { phase = TouchPhase.Stationary }, new Touch { phase = TouchPhase.Began });
            Assert.True(UniversalInput.AnyKeyDown);
        }

        [Fact]
        public void PngHeaderGivesSizeAndFormatOrRefuses()
        {
            // Colour type 6 maps to RGBA32 and colour type 2 to RGB24. A height of 70000 shows
            // that sizes beyond 16 bits are read in full.
            Assert.True(Utils.ParsePNGHeader(Png(3, 2, 6), out int width, out int height, out TextureFormat format));
            Assert.Equal((3, 2, TextureFormat.RGBA32), (width, height, format));
            Assert.True(Utils.ParsePNGHeader(Png(300, 70000, 2), out width, out height, out format));
            Assert.Equal((300, 70000, TextureFormat.RGB24), (width, height, format));

            byte[] badSignature = Png(3, 2, 6);
            badSignature[1] = (byte)'X';
            byte[] notIhdr = Png(3, 2, 6);
            // Index 12 is the first letter of the chunk type, so only the IHDR check fails.
            notIhdr[12] = (byte)'X';
            // Covers null input, a header cut to 28 bytes, a wrong signature, a wrong chunk type,
            // colour type 5, zero width, and a height of -1 (written as four 0xFF bytes). Each is
            // refused and resets width and height to 0.
            byte[][] bad = { null, Png(3, 2, 6).Take(28).ToArray(), badSignature, notIhdr, Png(3, 2, 5), Png(0, 2, 6), Png(3, -1, 6) };
            foreach (byte[] bytes in bad)
            {
                Assert.False(Utils.ParsePNGHeader(bytes, out width, out height, out format));
                Assert.Equal((0, 0), (width, height));
            }
        }

        [Fact]
        public void MatchingPlaneIsOneFaceOfTheCube()
        {
            // Points match when both lie on the same face of a cube with half-size 16, such as x =
            // 16 or z = -16.
            Assert.True(Utils.IsMatchingPlane(new Vector3(16, 3, -4), new Vector3(16, -16, 9), 16, false));
            Assert.True(Utils.IsMatchingPlane(new Vector3(2, 5, -16), new Vector3(-7, 1, -16), 16, false));
            // Opposite faces (x = 16 and x = -16) and adjacent faces (x = 16 and y = 16) do not
            // match.
            Assert.False(Utils.IsMatchingPlane(new Vector3(16, 3, 0), new Vector3(-16, 3, 0), 16, false));
            Assert.False(Utils.IsMatchingPlane(new Vector3(16, 3, 0), new Vector3(3, 16, 0), 16, false));
            // A coordinate of 15.6 is not on the x = 16 face when the last argument is false, but
            // counts as on it when the argument is true.
            Assert.False(Utils.IsMatchingPlane(new Vector3(15.6f, 0, 0), new Vector3(16, 2, 2), 16, false));
            Assert.True(Utils.IsMatchingPlane(new Vector3(15.6f, 0, 0), new Vector3(16, 2, 2), 16, true));
        }

        [Fact]
        public void AnalyticsFallSilentOnceThePlayerDeclines()
        {
            List<string> events = new List<string>();
            // Analytics events are observed as log messages that start with "Analytics".
            Application.LogCallback listen = (text, stack, type) => { if (text.StartsWith("Analytics")) events.Add(text); };
            Application.logMessageReceived += listen;
            try
            {
                Utils.AnalyticsEvent("first");
                Assert.Single(events);
                // After the player declines data collection, neither a plain event nor one with
                // parameters is logged.
                SaveGame.Instance.DisableCollectingAnonymousData = true;
                Utils.AnalyticsEvent("second");
                Utils.AnalyticsEvent("third", new Dictionary<string, object> { { "score", 1 } });
                Assert.Single(events);
            }
            finally
            {
                // logMessageReceived is a static event, so the listener must be removed or it
                // would keep collecting in later tests.
                Application.logMessageReceived -= listen;
            }
        }

        [Fact]
        public void MaterialFactoryBuildsOneMaterialPerShaderAndDisposeDestroysThem()
        {
            MaterialFactory factory = new MaterialFactory();
            Material bloom = factory.Get("Hidden/Post FX/Bloom");
            Material fog = factory.Get("Hidden/Post FX/Fog");
            // Get caches one material per shader name and names it after the shader, so
            // "Hidden/Post FX/Bloom" becomes "PostFX - Bloom".
            Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
            Assert.NotSame(bloom, fog);
            Assert.Equal(("PostFX - Bloom", "Hidden/Post FX/Bloom"), (bloom.name, bloom.shader.name));

            factory.Dispose();
            // Unity destroys objects at the end of the frame, so a frame must pass before the
            // destroyed materials compare equal to null.
            Engine.Frame(0.02f);
            Assert.True(bloom == null && fog == null);
            // Dispose also empties the cache, so the next Get builds a fresh material.
            Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
        }

        [Fact]
        public void WheelSpinsUpWhileUpArrowIsHeld()
        {
            GameObject wheel = new GameObject("Wheel");
            Rigidbody body = wheel.AddComponent<Rigidbody>();
            ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 1000f;
            controller.motionVectorRenderer = new GameObject("Blur").AddComponent<MeshRenderer>();
            controller.motionVectorRenderer.material = new Material(Shader.Find("Hidden/MotionVectors"));

            Engine.Frame(0.02f);
            // With no key held, a frame adds no spin.
            Assert.Equal(0f, body.angularVelocity.x);
            Input.SetKey(KeyCode.UpArrow, true);
            Engine.Frame(0.01f);
            Engine.Frame(0.01f);
            // At acceleration 1000, each 0.01 s frame adds 10, so two frames give -20 about x.
            Assert.Equal(-20f, body.angularVelocity.x, 3);
            // Twenty more 0.02 s frames would add 400 more, reaching -420. The assertion of -100
            // shows the spin is capped at 100.
            for (int i = 0; i < 20; i++)
            {
                Engine.Frame(0.02f);
            }
            Assert.Equal(-100f, body.angularVelocity.x, 3);
            // At the capped speed the motion vector material's _MotionAmount is 0.25.
            Assert.Equal(0.25f, controller.motionVectorRenderer.material.GetFloat(Shader.PropertyToID("_MotionAmount")));

            Input.SetKey(KeyCode.UpArrow, false);
            Engine.Frame(0.02f);
            // Releasing the key does not slow the wheel within the next frame.
            Assert.Equal(-100f, body.angularVelocity.x, 3);
        }
    }
}
