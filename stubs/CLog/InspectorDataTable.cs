// Stand-in for GalvoLia.Common.InspectorDataTable: only named in a using directive.
namespace GalvoLia.Common.InspectorDataTable {
    internal static class InspectorDataTableNamespace { }
}
