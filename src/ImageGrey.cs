/*
 * Switches UI images, text, sprites and renderers to a grey shader. Each On...Grey method looks up
 * the shader before calling a material getter, because the getters build their material from it.
 * Images, sprites and renderers share one cached material, while text gets its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageGrey
{
    static Queue<Material> materialQueue = new Queue<Material>();
    static Material _mat;
    static Material _texMat;
    public static Material GetMaterial()
    {
        if (_mat != null) return _mat;
        // Built on first use and then returned on every later call, so all callers receive the
        // same instance.
        _mat = new Material(ShaderGrey);
        return _mat;
    }
    public static Material GetTextMaterial()
    {
        if (_texMat != null) return _texMat;
        _texMat = new Material(ShaderGrey);
        return _texMat;
    }
    public static void SetMaterial(Material mat) { }

    static Shader ShaderGrey;
    public static void OnImageGrey(Image image)
    {
        // This lookup must come before GetMaterial, which builds the material from this shader.
        if (ShaderGrey == null)
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        image.material = GetMaterial();
    }
    public static void OnTextGrey(UnityEngine.UI.Text text)
    {
        if (ShaderGrey == null)
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        text.material = GetTextMaterial();
    }
    public static void OnSpriteGrey(SpriteRenderer spriteRenderer)
    {
        if (ShaderGrey == null)
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        spriteRenderer.material = GetMaterial();
    }
    public static void OnRendererGrey(Renderer renderer)
    {
        if (ShaderGrey == null)
            ShaderGrey = Shader.Find("Sprites/ImageGrey");
        renderer.material = GetMaterial();
    }
}
