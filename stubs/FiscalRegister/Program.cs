/*
 * A stand-in for the fiscal cash register, a device that is not rebuilt here. Starts the
 * stand-in on 127.0.0.1 at the port given as the first argument and serves until stopped.
 */
using System;
using System.Threading;

namespace FiscalRegister
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            StandInRegister register = new StandInRegister(int.Parse(args[0]));
            Console.WriteLine("Stand-in fiscal register listening on 127.0.0.1:" + register.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
