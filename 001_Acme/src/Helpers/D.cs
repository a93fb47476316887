using System.Text;
using UnityEngine;

/// <summary>
/// Short logging calls: D.Log("a = ", a) writes the parts joined, D.Plain(text).Green.Log()
/// writes a coloured line.
/// </summary>
public static class D
{
    public static void Log(params object[] parts)
    {
        Debug.Log(Join(parts));
    }

    public static void Error(params object[] parts)
    {
        Debug.LogError(Join(parts));
    }

    public static Line Plain(string text)
    {
        return new Line(text);
    }

    private static string Join(object[] parts)
    {
        var builder = new StringBuilder();
        foreach (var part in parts)
        {
            builder.Append(part == null ? "null" : part.ToString());
        }

        return builder.ToString();
    }

    /// <summary>
    /// One line of text with the colour it is logged in.
    /// </summary>
    public class Line
    {
        private readonly string _text;
        private string _color;

        public Line(string text)
        {
            _text = text;
        }

        public Line Green { get { return Colored("green"); } }
        public Line Red { get { return Colored("red"); } }
        public Line Blue { get { return Colored("blue"); } }

        public void Log()
        {
            Debug.Log(_color == null ? _text : "<color=" + _color + ">" + _text + "</color>");
        }

        private Line Colored(string color)
        {
            _color = color;
            return this;
        }
    }
}
