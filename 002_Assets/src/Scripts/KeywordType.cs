// the kind of a keyword's tooltip: KeywordsUIManager picks the panel prefab by it
public enum KeywordType
{
    Regular,
    Description,
    Effect,
    Status,
    Cell
}
