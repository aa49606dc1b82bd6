/*
 * Armor and shield amounts, each as a current value beside its total.
 */
namespace EVElution.Models
{
    public class ShipStats
    {
        public double ArmorCurrent { get; set; }
        public double ArmorTotal { get; set; }
        public double ShieldCurrent { get; set; }
        public double ShieldTotal { get; set; }
    }
}
