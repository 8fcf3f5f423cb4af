// Stand-in for the renderer (the Windows API Code Pack's DirectX library): the two enums of its
// Graphics and Direct3D namespaces that src/ names.
namespace Microsoft.WindowsAPICodePack.DirectX.Graphics
{
    public enum Format
    {
        Unknown
    }
}

namespace Microsoft.WindowsAPICodePack.DirectX.Direct3D
{
    public enum FeatureLevel
    {
        Default
    }
}
