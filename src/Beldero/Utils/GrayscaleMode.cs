namespace Beldero.Utils
{
    /// <summary>
    /// How a grayscale shader weighs the colour channels. UberShader turns a mode into the weights
    /// vector the shader reads, and back.
    /// </summary>
    public enum GrayscaleMode { Lightness, Luminosity, Average, Perceived, W3C }
}
