/*
 * Platform service contract that captures the screen and returns the capture as a byte array.
 */
using System;

namespace DraroRen.DependencyServices
{
    public interface IScreenshotService
    {
        
        Byte [] Capture();

    }
}
