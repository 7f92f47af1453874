/*
 * Synchronous contract that records one page name per call.
 */
using System;






namespace RalsaRex.Services

{
    public interface IGAService

    {

        void Track_App_Page(String PageNameToTrack);

    }

}
