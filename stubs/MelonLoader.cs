// Stand-in for MelonLoader, the mod loader: only what the mod and the example host call.
namespace MelonLoader
{
    public abstract class MelonMod
    {
        public virtual void OnUpdate() { }
        public virtual void OnGUI() { }
    }

    public static class MelonLogger
    {
        public static void Msg(string text) => System.Console.WriteLine(text);
        public static void Warning(string text) => System.Console.WriteLine("[Warning] " + text);
    }

    public class MelonInfoAttribute : System.Attribute
    {
        public MelonInfoAttribute(System.Type type, string name, string version, string author) { Type = type; }
        public System.Type Type { get; }
    }
}
