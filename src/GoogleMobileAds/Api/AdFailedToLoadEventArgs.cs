/*
 * Carries the error message of a failed ad load as standard EventArgs. Message keeps its text in
 * the private message field, and both accessors and the constructor also write a trace entry through
 * AndroidModel.AdInjectLog.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        private string message;

        public string Message
        {
            get
            {
                AndroidModel.AdInjectLog("xxz   AdFailedToLoadEventArgs::get_Message");
                return message;
            }
            set
            {
                AndroidModel.AdInjectLog("xxz   AdFailedToLoadEventArgs::set_Message");
                message = value;
            }
        }

        public AdFailedToLoadEventArgs()
        {
            AndroidModel.AdInjectLog("xxz   AdFailedToLoadEventArgs::.ctor");
        }
    }
}
