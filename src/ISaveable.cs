public interface ISaveable
{
    void Save();
}
