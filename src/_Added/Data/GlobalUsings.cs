// StorableObject and PlayerStat live in ColorPalette (files name them ColorPalette.X); these aliases
// let every file name them unqualified, whatever namespaces it uses.
global using StorableObject = ColorPalette.StorableObject;
global using PlayerStat = ColorPalette.PlayerStat;
