// The start: `dotnet run --project Host` reads the input lines from standard input (see README, "Start").
using System;

namespace Host {
    public static class Program {
        public static int Main(string[] args) {
            new GameHost(Console.Out).Run(Console.In);
            return 0;
        }
    }
}
