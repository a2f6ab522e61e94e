//! Для массового файлового i/o - базовый класс, обеспечивающий автоматическую работу
//! c возвырщением указателей на стрим (если он передан))) считывания
public abstract class CRawStorageDataUser
{
    abstract public void Serialize(StorageBinary outFile);
    abstract public void Deserialize(StorageBinary inFile);

    //! чтение
    public CRawStorageDataUser(StorageBinary file)
    {
        // Anything the file calls back on this object here runs before the subclass constructor
        // body.
        file.DeserializeToDataUser(this);
    }

    public CRawStorageDataUser()
    { }
}
