namespace RalsaRex.Enums

{
    /// <summary>
    /// App edition.
    /// </summary>
    public enum TipoVersion

    {

        Lite,

        Pro,

        Venezuela

    };



    /// <summary>
    /// Target backend environment.
    /// </summary>
    public enum Plataforma

    {

        Desarrollo,

        Produccion,

        Local

    }



    /// <summary>
    /// Supported games; Desconocido is the fallback for unmatched input.
    /// </summary>
    public enum TipoJuego

    {

        Bonoloto,

        Primitiva,

        Euromillones,

        EuromillonesStars,

        Gordo,

        Nacional,

        Navidad,

        Ninyo,

        Quiniela,

        Desconocido,

        BonolotoPrimitiva,

        Ruleta,

        Eurodreams

    }



    /// <summary>
    /// Venezuelan draws shown in the tickets list; they have no server id here, so their values
    /// stay clear of the Spanish game ids (JuegoUtils.Juegos).
    /// </summary>
    public enum TipoSorteo

    {

        Triple = 201,

        Animalito,

        Granjita,

        Loto3,

        LottoActivo,

        LottoActivoInternacional,

        GuacharoActivo,

        PuntoRojo

    }



}
