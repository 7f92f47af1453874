/*
 * Contract for a play that only has to expose its date.
 */
using System;



namespace CalnoNex.Models

{

    public interface IJugada

    {

        DateTime obtenerFecha();

    }

}
