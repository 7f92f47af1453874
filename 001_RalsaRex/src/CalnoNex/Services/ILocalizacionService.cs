/*
 * Async contract that takes an IP address string and answers with a Boolean.
 */
using System;



using System.Threading.Tasks;



namespace CalnoNex.Services

{
    public interface ILocalizacionService

    {

        Task<Boolean> PaisIP(string ip);



    }

}
