// StorableObject and PlayerStat live in ColorPalette (files name them ColorPalette.X)
global using StorableObject = ColorPalette.StorableObject;
global using PlayerStat = ColorPalette.PlayerStat;
