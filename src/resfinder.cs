/// <summary>
/// Anchor type for the toolbox bitmaps. It sits outside any namespace, so the names given to
/// ToolboxBitmap are the full manifest resource names.
/// </summary>
internal class resfinder
{
}
