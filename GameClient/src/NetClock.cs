/*
 * Keeps one shared display timeline for all views. Each server tick passed to Observe refines the
 * offset between server time and local time. EntityView samples positions at RenderTime, 0.2 s
 * behind Now. Reset clears the estimate.
 */
namespace Game.Client
{
    // Display timeline for server-authoritative positions: local time plus an estimated
    // offset to the server's tick clock, drawn a fixed delay behind.
    public static class NetClock
    {
        public const double Delay = 0.2;

        private static long _lastTick;
        private static double _offset;
        private static bool _has;

        public static double Now => UnityEngine.Time.timeAsDouble + (_has ? _offset : 0.0);
        public static double RenderTime => Now - Delay;

        // Folds a server tick number into the offset estimate and returns its server time.
        public static double Observe(long tick)
        {
            if (tick <= 0) return Now;
            if (tick < _lastTick) _has = false;   // clock reset
            _lastTick = tick;
            // Each tick counts 0.1 s: tick 500 is 50 s.
            double srv = tick * 0.1;
            double err = srv - UnityEngine.Time.timeAsDouble;
            if (!_has) { _offset = err; _has = true; return srv; }
            // Fast attack, slow decay.
            _offset += (err - _offset) * (err > _offset ? 0.5 : 0.01);
            return srv;
        }

        public static void Reset() { _lastTick = 0; _has = false; }
    }
}
