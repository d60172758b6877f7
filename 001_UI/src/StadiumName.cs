/// <summary>
/// Stadiums with explicit values starting at 1, so no stadium has the default value 0.
/// </summary>
public enum StadiumName
{
	GDAŃSK = 1,
    SZCZECIN = 2,
    KRAKÓW = 3,
    KATOWICE = 4,
    WARSZAWA = 5,
    EURO_2117 = 6,
    SIROCCO = 7 ,
    PARK = 8, 
    WC_2018 = 9,
    COPACABANA = 10,
    ANKARA = 11,
    LODZ = 12,
    BUDAPESZT = 13,
    BRATYSLAWA = 14
}
