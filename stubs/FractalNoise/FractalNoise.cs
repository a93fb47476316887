// Stand-in for the FractalNoise helper of Unity's procedural examples: Musgrave's hybrid multifractal over 2D gradient noise, written for this project.
using System;

public class FractalNoise
{
    private readonly float _lacunarity;
    private readonly float _octaves;
    private readonly float[] _exponents;
    private readonly int[] _perm = new int[512];

    /// <param name="inH">Fractal increment: higher values give smoother noise.</param>
    /// <param name="inLacunarity">Frequency step between octaves.</param>
    /// <param name="inOctaves">Number of octaves; a fraction adds part of one more.</param>
    public FractalNoise(float inH, float inLacunarity, float inOctaves)
    {
        _lacunarity = inLacunarity;
        _octaves = inOctaves;
        _exponents = new float[(int) inOctaves + 1];
        var frequency = 1f;
        for (var i = 0; i < _exponents.Length; i++)
        {
            _exponents[i] = (float) Math.Pow(frequency, -inH);
            frequency *= inLacunarity;
        }

        var random = new Random(1);
        for (var i = 0; i < 256; i++)
            _perm[i] = i;
        for (var i = 255; i > 0; i--)
        {
            var j = random.Next(i + 1);
            (_perm[i], _perm[j]) = (_perm[j], _perm[i]);
        }
        for (var i = 0; i < 256; i++)
            _perm[i + 256] = _perm[i];
    }

    public float HybridMultifractal(float x, float y, float offset)
    {
        var result = (Noise(x, y) + offset) * _exponents[0];
        var weight = result;
        x *= _lacunarity;
        y *= _lacunarity;
        var i = 1;
        for (; i < (int) _octaves; i++)
        {
            if (weight > 1f)
                weight = 1f;
            var signal = (Noise(x, y) + offset) * _exponents[i];
            result += weight * signal;
            weight *= signal;
            x *= _lacunarity;
            y *= _lacunarity;
        }

        var remainder = _octaves - (int) _octaves;
        if (remainder > 0f)
            result += remainder * Noise(x, y) * _exponents[i];
        return result;
    }

    /// <summary>
    /// 2D gradient noise in about -1..1.
    /// </summary>
    private float Noise(float x, float y)
    {
        var xi = (int) Math.Floor(x);
        var yi = (int) Math.Floor(y);
        var xf = x - xi;
        var yf = y - yi;
        xi &= 255;
        yi &= 255;
        var u = Fade(xf);
        var v = Fade(yf);
        var a = _perm[xi] + yi;
        var b = _perm[xi + 1] + yi;
        var x1 = Lerp(Grad(_perm[a], xf, yf), Grad(_perm[b], xf - 1, yf), u);
        var x2 = Lerp(Grad(_perm[a + 1], xf, yf - 1), Grad(_perm[b + 1], xf - 1, yf - 1), u);
        return Lerp(x1, x2, v);
    }

    private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

    private static float Lerp(float a, float b, float t) => a + t * (b - a);

    private static float Grad(int hash, float x, float y)
    {
        switch (hash & 3)
        {
            case 0: return x + y;
            case 1: return -x + y;
            case 2: return x - y;
            default: return -x - y;
        }
    }
}
