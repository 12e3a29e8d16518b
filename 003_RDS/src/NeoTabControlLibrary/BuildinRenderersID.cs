/*
 * Enumerates the built-in tab renderers: a default one plus numbered variants of two renderer
 * families.
 */
namespace NeoTabControlLibrary
{
    public enum BuildinRenderersID
    {
        DefaultRenderer,
        AvastRenderer,
        AvastRendererVS2,
        AvastRendererVS3,
        CCleanerRenderer,
        CCleanerRendererVS2,
        CCleanerRendererVS3,
        CCleanerRendererVS4
    }
}
