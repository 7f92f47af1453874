namespace SelviRel.Classes
{
    /// <summary>
    /// Ids of the Mexican and Venezuelan games CompartirPrevio shows a logo for. They have no server
    /// id here, so their values stay clear of the Spanish game ids (JuegoUtils.Juegos).
    /// </summary>
    public static class idJuego
    {
        public const int MelateEstandar = 301;
        public const int VictoriaEstandar = 302;
        public const int Quina = 303;
        public const int TripleAnimalito = 304;
        public const int Pale = 305;
    }
}
