public enum Servers
{
    Standart,
    OnlyPistol,
    OnlyShotgun,
    OnlySniper
}
