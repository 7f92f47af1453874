namespace RalsaRex.Enums

{
    /// <summary>
    /// App edition.
    /// </summary>
    public enum TipoVersion

    {

        Lite,

        Pro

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

        BonolotoPrimitiva

    }



}
