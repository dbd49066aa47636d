public interface ILoadable
{
    void Load();
}
