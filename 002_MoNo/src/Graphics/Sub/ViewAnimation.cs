/*
 * Animates one or more views from a begin camera to an end camera over a given time. Each frame
 * interpolates every camera and refreshes its view, and the last step always lands exactly on the
 * end state.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MoNo.Graphics.Sub
{
  static class ViewAnimation
  {
    const long MIN_FRAMESEC = 10L;

    // milliseconds だけアニメーションを実行する
    public static void Run(IEnumerable<ViewAnimationArg> args, int milliseconds)
    {
      if (milliseconds > MIN_FRAMESEC)
      {
        var sw = new Stopwatch();
        // args must not be empty here, because Max throws on an empty sequence.
        var framesec = System.Math.Max(MIN_FRAMESEC, args.Max(status => status.View.MillisecondsPerFrame));
        // Each step advances by how long the last frame took, at least 10 ms. For 100 ms with a
        // first step of 20, t starts at 0.2; if that frame took 35 ms, the next t is 0.55.
        for (long elapsedTime = framesec; elapsedTime < milliseconds; elapsedTime += framesec)
        {
          sw.Reset();
          sw.Start();
          double t = System.Math.Min(1.0, (double)elapsedTime / milliseconds);
          Animate(args, t);
          framesec = System.Math.Max(MIN_FRAMESEC, sw.ElapsedMilliseconds);
        }
      }
      Animate(args, 1.0);
    }

    static void Animate(IEnumerable<ViewAnimationArg> args, double t)
    {
      CoreUT.ForEach(args, a => Animate(a, t));
    }

    static void Animate(ViewAnimationArg arg, double t)
    {
      CameraData.Interpolate(arg.Begin, arg.End, t).ApplyTo(arg.View.Camera);
      arg.View.Refresh();
    }
  }
}
