// Stand-in for the ProbabilityTable namespace (a weighted-table asset): only named in a using directive.
namespace ProbabilityTable
{
    internal static class ProbabilityTableNamespace { }
}
