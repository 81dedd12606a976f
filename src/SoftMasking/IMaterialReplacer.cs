/*
 * Defines replacers that map a material to another, ranked by order.
 */
namespace SoftMasking
{
    public interface IMaterialReplacer
    {
        int order { get; }
        UnityEngine.Material Replace(UnityEngine.Material material);
    }
}
