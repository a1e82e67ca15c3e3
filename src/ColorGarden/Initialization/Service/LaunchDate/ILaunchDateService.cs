/*
 * Exposes the app's first launch date as a read-only DateTime.
 */
using System;

namespace ColorGarden.Initialization.Service.LaunchDate
{
    public interface ILaunchDateService
    {
        DateTime FirstLaunchDate { get; }
       
    }
}
