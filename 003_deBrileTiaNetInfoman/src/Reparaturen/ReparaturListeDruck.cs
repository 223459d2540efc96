using de.BrileTia.Infoman.IMTextDefs;
using de.BrileTia.Infoman.KassenDB;
using de.BrileTia.Infoman.KassenDB.WPF;
using ReportEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace de.BrileTia.NetInfoman.Reparaturen
{
    /// <summary>
    /// List printout of repair orders: one detail per order, with the sums of the four order type
    /// groups (unpaid repairs, paid repairs, complaints, cost estimates).
    /// </summary>
    internal class ReparaturListeDruck : ReparaturDruck
    {
        private readonly List<Reparatur> reparaturen;
        private int aktuelle = -1;

        public ReparaturListeDruck(List<Reparatur> reparaturen) => this.reparaturen = reparaturen;

        protected override Reparatur Reparatur => aktuelle >= 0 && aktuelle < reparaturen.Count ? reparaturen[aktuelle] : null;

        public override void StartPrint() =>
            Report.Print(Path.Combine(Path.GetDirectoryName(App.StartParameter.KundenKartenFile) ?? "", "REPARATURLISTE.txt"), IPGetObject, IPNeedsNextPage, IPNextDetail);

        protected override string IPGetObject(int index, int decimals, int tsdpoint, int seite)
        {
            var gruppe = (ReparaturDruckFields) index - ReparaturDruckFields.SUMBETRAGTYP0;
            if (gruppe < 0 || gruppe > 3)
                return base.IPGetObject(index, decimals, tsdpoint, seite);
            return Textdefs.ZahlToString(reparaturen.Where(r => SummenGruppe(r.ReparaturTyp) == gruppe).Sum(r => (int) (r.Preis * 100)), decimals, tsdpoint);
        }

        protected override bool IPNeedsNextPage() => aktuelle < reparaturen.Count;

        protected override bool IPNextDetail() => ++aktuelle < reparaturen.Count;

        private static int SummenGruppe(REPARATURTYP typ)
        {
            switch (typ)
            {
                case REPARATURTYP.REPTYP_NORMAL_UNBEZAHLT: return 0;
                case REPARATURTYP.REPTYP_NORMAL_BEZAHLT: return 1;
                case REPARATURTYP.REPTYP_STORNO_UNBEZAHLT:
                case REPARATURTYP.REPTYP_STORNO_BEZAHLT: return 2;
                case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_UNBEZAHLT:
                case REPARATURTYP.REPTYP_KOSTENVORANSCHLAG_BEZAHLT: return 3;
            }
            return -1;
        }
    }
}
