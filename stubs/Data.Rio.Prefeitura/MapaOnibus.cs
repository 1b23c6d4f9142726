// Stand-in for the client of Rio de Janeiro's bus-position service, which can't be reached here.
// While on, it reads the positions from a local text file in place of the service, one bus a line
// ORDEM;LINHA;LATITUDE;LONGITUDE (invariant culture): onibus.txt in the working folder, or the file
// named by the environment variable ONIBUS_POSICOES. A line it can't read is skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Data.Rio.Prefeitura
{
    public class MapaOnibus
    {
        private bool _lendo;

        // a bus line; empty for all
        public string FiltroLinha { get; set; }

        public bool AtivaDesativaLeitura()
        {
            _lendo = !_lendo;
            return _lendo;
        }

        // the positions last read, only those of FiltroLinha's line; empty while off
        public List<PosicaoOnibus> Dados
        {
            get
            {
                var dados = new List<PosicaoOnibus>();
                string arquivo = Environment.GetEnvironmentVariable("ONIBUS_POSICOES") ?? "onibus.txt";
                if (!_lendo || !File.Exists(arquivo))
                {
                    return dados;
                }
                foreach (string linha in File.ReadAllLines(arquivo))
                {
                    PosicaoOnibus onibus = PosicaoOnibus.Le(linha);
                    if (onibus != null && (string.IsNullOrEmpty(FiltroLinha) || onibus.LINHA == FiltroLinha))
                    {
                        dados.Add(onibus);
                    }
                }
                return dados;
            }
        }
    }

    public class PosicaoOnibus
    {
        public string ORDEM { get; private set; }
        public string LINHA { get; private set; }
        public decimal LATITUDE { get; private set; }
        public decimal LONGITUDE { get; private set; }

        public bool souValida()
        {
            return !string.IsNullOrEmpty(ORDEM) && LATITUDE >= -90 && LATITUDE <= 90 && LONGITUDE >= -180 && LONGITUDE <= 180;
        }

        internal static PosicaoOnibus Le(string linha)
        {
            string[] campos = linha.Split(';');
            decimal latitude, longitude;
            if (campos.Length != 4
                || !decimal.TryParse(campos[2], NumberStyles.Number, CultureInfo.InvariantCulture, out latitude)
                || !decimal.TryParse(campos[3], NumberStyles.Number, CultureInfo.InvariantCulture, out longitude))
            {
                return null;
            }
            return new PosicaoOnibus { ORDEM = campos[0].Trim(), LINHA = campos[1].Trim(), LATITUDE = latitude, LONGITUDE = longitude };
        }
    }
}
