// Stand-in for the DOTR900 RFID reader (a device) and its UR2 middleware, which no registry serves.
// What the antenna sees is a text file, one EPC a line: tags.txt in the working folder, or the file
// named by the environment variable DOTR900_TAGS. Events are raised on the thread that created the reader.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UR2RFIDMiddleware.Model;

namespace UR2RFIDMiddleware
{
    public class DOTR900
    {
        public delegate void ProcessReadEventHandler();

        public event ProcessReadEventHandler Changed;
        public event ProcessReadEventHandler TickChanged;

        private readonly SynchronizationContext _contexto = SynchronizationContext.Current;
        private readonly RFIDMemory _memory = new RFIDMemory();
        private bool _aberto;
        private int _leitura;
        private int _ticker;

        public RFIDMemory Memory
        {
            get { return _memory; }
        }

        public bool Open()
        {
            _aberto = File.Exists(Arquivo());
            return _aberto;
        }

        public void Close()
        {
            StopReading();
            _aberto = false;
        }

        // notifica: ignored here, Changed is always raised
        public void StartReading(bool continuo, bool notifica)
        {
            if (!_aberto)
            {
                return;
            }
            int leitura = ++_leitura;
            NoContexto(estado => Le(leitura, continuo));
        }

        public void StopReading()
        {
            _leitura++;
        }

        public void StartTickerChange()
        {
            int ticker = ++_ticker;
            NoContexto(estado => Tica(ticker));
        }

        public void StopTickerChange()
        {
            _ticker++;
        }

        private void NoContexto(SendOrPostCallback acao)
        {
            if (_contexto == null)
            {
                ThreadPool.QueueUserWorkItem(estado => acao(estado));
            }
            else
            {
                _contexto.Post(acao, null);
            }
        }

        private async void Le(int leitura, bool continuo)
        {
            while (leitura == _leitura)
            {
                foreach (string id in LinhasArquivo())
                {
                    if (leitura != _leitura)
                    {
                        return;
                    }
                    _memory.Add(id);
                    Changed?.Invoke();
                    if (!continuo)
                    {
                        return;
                    }
                }
                await Task.Delay(500);
            }
        }

        private async void Tica(int ticker)
        {
            while (ticker == _ticker)
            {
                await Task.Delay(1500);
                if (ticker == _ticker)
                {
                    TickChanged?.Invoke();
                }
            }
        }

        private static string[] LinhasArquivo()
        {
            string arquivo = Arquivo();
            if (!File.Exists(arquivo))
            {
                return new string[0];
            }
            return File.ReadAllLines(arquivo).Select(linha => linha.Trim()).Where(linha => linha.Length > 0).ToArray();
        }

        private static string Arquivo()
        {
            return Environment.GetEnvironmentVariable("DOTR900_TAGS") ?? "tags.txt";
        }
    }
}
