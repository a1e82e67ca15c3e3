namespace Infra.Core
{
    /// <summary>
    /// Values kept on the device by key. A key never saved reads as the type's default.
    /// </summary>
    public interface ILocalStorage
    {
        T GetData<T>(string key);
        void SetData<T>(string key, T data);
    }
}
