// Replacement for the texture resize extension (VacuumShaders ResizePro): resizes the texture's own pixels in place,
// with bilinear sampling.
using UnityEngine;

// src/ names these namespaces in using directives and uses nothing from them; a namespace exists for another assembly
// only when a type is in it.
namespace VacuumShaders { internal static class Placeholder { } }
namespace VacuumShaders.ResizePro { internal static class Placeholder { } }

namespace VacuumShaders.TextureExtensions
{
    public static class TextureResizeExtensions
    {
        public static void ResizePro(this Texture2D texture, int width, int height, bool mipChain)
        {
            int w0 = texture.width, h0 = texture.height;
            Color[] source = texture.GetPixels(), result = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                float sy = Mathf.Clamp((y + 0.5f) * h0 / height - 0.5f, 0, h0 - 1);
                int y0 = (int)sy, y1 = Mathf.Min(y0 + 1, h0 - 1);
                for (int x = 0; x < width; x++)
                {
                    float sx = Mathf.Clamp((x + 0.5f) * w0 / width - 0.5f, 0, w0 - 1);
                    int x0 = (int)sx, x1 = Mathf.Min(x0 + 1, w0 - 1);
                    Color bottom = Color.Lerp(source[y0 * w0 + x0], source[y0 * w0 + x1], sx - x0);
                    Color top = Color.Lerp(source[y1 * w0 + x0], source[y1 * w0 + x1], sx - x0);
                    result[y * width + x] = Color.Lerp(bottom, top, sy - y0);
                }
            }
            texture.Resize(width, height);
            texture.SetPixels(result);
            texture.Apply();
        }
    }
}
