// a prefab found by its internal id (see ObjectGeneration.findInList)
public interface InternalName
{
    string getInternalID();
}
