using UnityEngine;

namespace Minigame.Scratch
{
    public class ScratchController : MonoBehaviour
    {
        // The texture that we're going to draw onto.
        private Texture2D _scratchTexture;

        // Make sure this material is using our custom scratch card shader.
        public Material ScratchMaterial;

        // Defines how wide our scratch pencil width is
        public int ScratchWidth = 2;

        // The pixel colour that we will scratch with (need to use alpha zero)
        Color _alphaColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        // On startup we should initialise our scratchable surface
        public void Start()
        {
            // The texture is a quarter of the screen size in each axis. A 1920x1080 screen gives
            // 480x270 pixels, all of them starting opaque white.
            _scratchTexture = new Texture2D(Screen.width / 4, Screen.height / 4, TextureFormat.RGBA32, false);
            for (int x = 0; x < Screen.width / 4; x++)
            {
                for (int y = 0; y < Screen.height / 4; y++)
                {
                    _scratchTexture.SetPixel(x, y, Color.white);
                }
            }

            _scratchTexture.Apply(false, false);
            ScratchMaterial.SetTexture("ScratchTexture", _scratchTexture);
        }


        // Line Draw from 'from' to 'to'. Points should be within the pixel range of the texture (i.e. between <0,0> and <Screen.width / 4, Screen.height / 4>).
        public void DrawLine(Vector2 from, Vector2 to)
        {
            // The line is walked in unit steps and stops within 2 pixels of the end point. When
            // from equals to, d is zero and only one dot is painted.
            Vector2 d = (to - from).normalized;
            PaintAt((int)from.x, (int)from.y);
            while ((to - from).magnitude > 2)
            {
                from += d;
                PaintAt((int)from.x, (int)from.y);
            }
        }


        // Paint at the pixel at x0,y0 with colour setup in the constructor (must be within pixel range)
        void PaintAt(int x0, int y0)
        {
            // This paints a ScratchWidth-square centred on the point. With width 2 it covers
            // offsets -1 and 0 on each axis.
            for (int x = 0; x < ScratchWidth; x++)
            {
                for (int y = 0; y < ScratchWidth; y++)
                {
                    _scratchTexture.SetPixel(x0 + (x - ScratchWidth / 2), y0 + (y - ScratchWidth / 2), _alphaColor);
                }
            }

            // The texture is uploaded on every painted point, so a long line uploads it once per
            // step.
            _scratchTexture.Apply(false, false);
            ScratchMaterial.SetTexture("ScratchTexture", _scratchTexture);
        }
    }
}
