/*
 * Closable gallery view that can refresh its contents and toggle a fade.
 */
using Game.BELBEREL_Engine.Scripts.Common;

public interface IGalleryView : IView, ICloseView
{
    void UpdateGallery();
    void SetActiveFade(bool isActive);
}
