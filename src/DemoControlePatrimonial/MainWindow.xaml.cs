/*
 * Runs one WPF window for an RFID asset-tracking demo. Assets, people and places live in three
 * in-memory lists that are seeded at startup, edited through overlay canvases and looked up by tag
 * id. Every tag flow goes through the single reader instance from SingletonBaseClass<DOTR900>. A
 * start method calls ParaLeitura to detach earlier handlers, attaches one handler to the reader's
 * Changed event and calls IniciaLeitura; each single-read handler then writes the tag somewhere
 * and detaches itself. Login reads a person tag and unlocks the menu. Inventory then reads a place
 * tag and switches to continuous reading, and stopping it adds an Inventario entry to each known
 * asset whose tag was collected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;
using System.Windows.Input;
using System.Windows.Media;
using UR2RFIDMiddleware.Model;
using UR2RFIDMiddleware;
using Garvavo.Model.Mapa;
using DemoControlePatrimonial.Control;
using DemoControlePatrimonial.Model;

namespace DemoControlePatrimonial
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Asset records. SalvaBem rejects a tag that ExisteBem already finds, so records added
        /// through the form never share a tag id with an existing one.
        /// </summary>
        private List<Bem> bens = new List<Bem>();
        private List<DemoControlePatrimonial.Model.Local> locais = new List<DemoControlePatrimonial.Model.Local>();
        private List<Pessoa> pessoas = new List<Pessoa>();

        /// <summary>
        /// Secondary windows created once, together with this window. Each AbreTela method hands
        /// its window the current place list and then calls Show on that same instance.
        /// </summary>
        private MonitorPlanta planta = new MonitorPlanta();
        private MonitorMapa mapa = new MonitorMapa();
        private MonitorCadeiaSuprimento lean = new MonitorCadeiaSuprimento();

        /// <summary>
        /// True only while continuous inventory reading runs. RegistrarInventario refuses to record
        /// while it is set, which is why ParaLeituraInventario clears it before recording.
        /// </summary>
        private bool inventariando = false;
        /// <summary>
        /// Set by a successful tag login and cleared by Logout. AdicionaInventarioBem records
        /// nothing while it is null or not valid.
        /// </summary>
        private Pessoa pessoaLogada;
        /// <summary>
        /// The place whose tag was read at the start of a collection. It stays null when the tag
        /// matches no place, and that keeps continuous inventory reading from starting.
        /// </summary>
        private DemoControlePatrimonial.Model.Local localInventario;

        public MainWindow()
        {
            InitializeComponent();
            // The menu starts disabled and hidden. It unlocks only after AtualizaUsuarioTag finds
            // a known person tag and Login runs.
            HabilitacaoBotoesMenu(false);
            AlteraVisibilidadeMenu(Visibility.Hidden);
            InserirDados();
            DeviceOpen();
            // AtualizaMemoria stays attached for the life of the window because ParaLeitura never
            // removes it. The debug memory grid therefore refreshes on every reader change,
            // whichever capture flow is active.
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaMemoria);
        }

        private void DeviceOpen()
        {
            // The connection LED is shown only when Open reports success. If Open fails, the LED
            // stays hidden and DeviceLed_MouseUp can retry.
            if (SingletonBaseClass<DOTR900>.Instance().Open())
            {
                DeviceAtivo();
            }
        }


        private void DeviceClose()
        {
            SingletonBaseClass<DOTR900>.Instance().Close();
            DeviceInativo();
        }

        /// <summary>
        /// Each read session starts from an empty tag memory, so isLastTagValid and Tags seen by
        /// handlers reflect only this session. continuo is true for inventory collection and false
        /// for single-tag capture.
        /// </summary>
        private void IniciaLeitura(bool continuo = false)
        {
            //Limpa dados anteriores
            SingletonBaseClass<DOTR900>.Instance().Memory.Clear();

            SingletonBaseClass<DOTR900>.Instance().StartReading(continuo, true);
        }

        private void ParaLeitura()
        {
            SingletonBaseClass<DOTR900>.Instance().StopReading();
            // Removing a freshly built delegate still matches the attached one, because delegate
            // removal compares target and method rather than the instance. AtualizaGridInventario
            // is not in this list; only ParaLeituraInventario detaches it.
            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaTagBem);
            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaTagPessoa);
            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaTagLocal);
            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaUsuarioTag);
            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaLocalInventario);
        }

        private void DeviceAtivo()
        {
            DeviceLedAtivo.Visibility = Visibility.Visible;
        }

        private void DeviceInativo()
        {
            DeviceLedAtivo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A new brush is built on every call. Red marks a field that failed validation, and White
        /// clears that mark when the field gets focus or passes validation.
        /// </summary>
        private void BackgroundRed(System.Windows.Controls.Control obj)
        {
            SolidColorBrush backbrush = new SolidColorBrush();
            backbrush.Color = Colors.Red;

            obj.Background = backbrush;
        }

        private void BackgroundTransparent(System.Windows.Controls.Control obj)
        {
            SolidColorBrush backbrush = new SolidColorBrush();
            backbrush.Color = Colors.Transparent;

            obj.Background = backbrush;
        }

        private void BackgroundWhite(System.Windows.Controls.Control obj)
        {
            SolidColorBrush backbrush = new SolidColorBrush();
            backbrush.Color = Colors.White;

            obj.Background = backbrush;
        }

        #region BENS

        /// <summary>
        /// Saves only when validation passes and no asset already uses the typed tag. On success
        /// the form is cleared, and the caller refreshes the grid.
        /// </summary>
        private void SalvaBem()
        {
            if (!ValidaCamposBem())
            {
                return;
            }

            if (ExisteBem(BensTagTextbox.Text))
            {
                MessageBox("Já existe um bem cadastrado com este tag.");
                return;
            }

            decimal valor;
            // An empty or unparsable value, for example "12,5x", is stored as 0 instead of
            // blocking the save.
            if (!decimal.TryParse(BensValorTextbox.Text.Trim(), out valor))
            {
                valor = 0;
            }
            // SelectedDate has a value here because ValidaCamposBem already turned a null date
            // into a failed check.
            bens.Add(new Bem(BensDescricaoTextbox.Text, BensDataDatetimePicker.SelectedDate.Value, valor, BensTagTextbox.Text));
            LimpaCamposBem();
        }

        private void IniciaLeituraTagBem()
        {
            // Calling ParaLeitura first detaches every other pending capture handler, so only the
            // asset tag box receives the next read.
            ParaLeitura();
            BackgroundWhite(BensTagTextbox);
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaTagBem);
            IniciaLeitura(false);
        }

        /// <summary>
        /// Runs on each reader change. While there is no valid last tag it logs and keeps waiting;
        /// the first valid tag fills the box and ends the capture.
        /// </summary>
        public void AtualizaTagBem()
        {
            if (!SingletonBaseClass<DOTR900>.Instance().Memory.isLastTagValid)
            {
                RegistraEventoLog("AtualizaTextBoxTag - lasttag nula");
                return;
            }

            BensTagTextbox.Text = SingletonBaseClass<DOTR900>.Instance().Memory.LastTag.Id;
            BensTagTextbox.UpdateLayout();

            // Stops the reader so that later reads do not overwrite the captured id.
            ParaLeitura();

            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaTagBem);
        }

        private Bem EncontraBem(string tagid)
        {
            // Find returns the first asset whose tag id equals tagid exactly, or null when none
            // matches.
            return bens.Find(item => item.Tag.Id == tagid);
        }

        private bool ExisteBem(string tagid)
        {
            Bem bem = EncontraBem(tagid);
            if (bem != null)
            {
                return true;
            }
            return false;
        }


        private void AtualizaGridBens()
        {
            // Reassigning the same list does not make WPF notice additions, because List<T> raises
            // no change notifications. Items.Refresh makes the grid reread it.
            BensGrid.ItemsSource = bens;
            BensGrid.Items.Refresh();
        }

        private void AtualizaGridInventarios(List<DemoControlePatrimonial.Model.Inventario> inventarios)
        {
            ListaInventarioDatagrid.ItemsSource = inventarios;
            ListaInventarioDatagrid.Items.Refresh();
        }

        private void AbreTelaInvetarios(List<DemoControlePatrimonial.Model.Inventario> inventarios)
        {
            // Shows the history overlay for one asset, bound to that asset's own inventory list.
            AtualizaGridInventarios(inventarios);
            ListaInventarioCanvas.Visibility = Visibility.Visible;
        }

        private void LimpaCamposBem()
        {
            BensDescricaoTextbox.Text = string.Empty;
            // The date resets to now rather than to null, so a new entry passes date validation
            // unless the user clears it.
            BensDataDatetimePicker.SelectedDate = DateTime.Now;
            BensValorTextbox.Text = string.Empty;
            BensTagTextbox.Text = string.Empty;
        }

        /// <summary>
        /// Checks every field before returning, so all failing fields turn red at once. A null
        /// SelectedDate becomes an empty string, which DateTime.TryParse rejects.
        /// </summary>
        private bool ValidaCamposBem()
        {
            DateTime data;
            bool resultado = true;

            if (!DateTime.TryParse(BensDataDatetimePicker.SelectedDate.ToString(), out data))
            {
                BackgroundRed(BensDataDatetimePicker);
                resultado = false;
            }
            else
            {
                BackgroundWhite(BensDataDatetimePicker);
            }

            if (BensDescricaoTextbox.Text.Trim() == string.Empty)
            {
                BackgroundRed(BensDescricaoTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(BensDescricaoTextbox);
            }

            if (BensTagTextbox.Text.Trim() == string.Empty)
            {
                BackgroundRed(BensTagTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(BensTagTextbox);
            }

            return resultado;
        }

        private Bem SelecionaBemDataGrid(object sender, MouseButtonEventArgs e)
        {
            // Returns null when the click did not land on an existing data row, so callers must
            // check the result.
            if (!TemLinhaSelecionadaDataGrid(sender, e))
            {
                return null;
            }

            return (Bem)BensGrid.SelectedItem;
        }

        private void RemoveBem()
        {
            // Removes the grid's current selection. With nothing selected the cast yields null and
            // List.Remove finds nothing to remove.
            bens.Remove((Bem)BensGrid.SelectedItem);
            AtualizaGridBens();
        }

        private void AbreTelaBens()
        {
            AtualizaGridBens();
            BensDataDatetimePicker.SelectedDate = DateTime.Now;
            BensCanvas.Visibility = Visibility.Visible;
        }

        #endregion

        #region INVENTARIO

        /// <summary>
        /// Stops any running session without recording, since this is a start. It then attaches the
        /// grid refresher, sets the flag and starts continuous reading, which also clears the tag
        /// memory.
        /// </summary>
        private void IniciaLeituraInventario()
        {
            ParaLeituraInventario(false);
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaGridInventario);
            inventariando = true;
            IniciaLeitura(true);
        }

        private void ParaLeituraInventario(bool registraInventario = true)
        {
            // Order matters: inventariando must be false before RegistrarInventario runs, or that
            // method returns without recording. Pass false to abandon a session.
            ParaLeitura();
            inventariando = false;
            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaGridInventario);
            if (registraInventario)
            {
                RegistrarInventario();
            }
        }

        public void RegistrarInventario()
        {
            // Guard so that recording cannot happen mid-collection while tags are still arriving.
            if (inventariando) { return; }

            // Makes one attempt per collected tag, against localInventario and pessoaLogada. Tags
            // that match no asset are ignored.
            foreach (RFIDTag obj in SingletonBaseClass<DOTR900>.Instance().Memory.Tags)
            {
                AdicionaInventarioBem(obj.Id);
            }
            AtualizaGridBens();
        }

        /// <summary>
        /// First step of a collection: a single read whose handler resolves the place and then
        /// chains into continuous reading.
        /// </summary>
        private void BuscaLocalInventario()
        {
            ParaLeitura();
            ColetaInventarioLocalSelecionadoLbl.Content = "Selecione tag local. Aguardando...";
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaLocalInventario);
            IniciaLeitura(false);
        }

        private void AtualizaLocalInventario()
        {
            // Unlike the form capture handlers, this one stops and detaches before checking the
            // tag. An invalid read therefore ends the attempt, and the antenna button must be
            // pressed again.
            ParaLeitura();

            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaLocalInventario);
            if (!SingletonBaseClass<DOTR900>.Instance().Memory.isLastTagValid)
            {
                return;
            }
            // An unknown tag sets localInventario to null, and EncontraLocalInventario then
            // reports that on the label.
            this.localInventario = EncontraLocal(SingletonBaseClass<DOTR900>.Instance().Memory.LastTag.Id);
            if (EncontraLocalInventario())
            {
                IniciaLeituraInventario();
            }
        }

        private void AtualizaGridInventario()
        {
            // Rebinds the grid to the reader's tag collection on each change, so new tags appear
            // during continuous reading.
            ColetaInventarioDataGrid.ItemsSource = SingletonBaseClass<DOTR900>.Instance().Memory.Tags;
            ColetaInventarioDataGrid.Items.Refresh();
        }

        private bool EncontraLocalInventario()
        {
            // Shows either the place name or a retry prompt, and returns whether continuous
            // reading may start.
            if (localInventario == null)
            {
                ColetaInventarioLocalSelecionadoLbl.Content = "Não registrado. Tente novamente...";
                ColetaInventarioLocalSelecionadoLbl.UpdateLayout();
                return false;
            }
            ColetaInventarioLocalSelecionadoLbl.Content = this.localInventario.Nome;
            ColetaInventarioLocalSelecionadoLbl.UpdateLayout();
            return true;
        }

        private void AdicionaInventarioBem(string tagIdBem)
        {
            // Silently skips blank ids, a missing or invalid place or person, and tags with no
            // asset. For example, with localInventario set but pessoaLogada null, nothing is
            // recorded.
            if (tagIdBem == null || tagIdBem.Trim().Length == 0) { return; }
            if (localInventario == null || pessoaLogada == null) { return; }
            if (localInventario.souValido == false || pessoaLogada.souValida == false) { return; }

            if (EncontraBem(tagIdBem) != null)
            {
                // Each accepted tag appends a new Inventario to that asset's own list, which is
                // the list AbreTelaInvetarios shows.
                EncontraBem(tagIdBem).ObtemInventarios().Add(new DemoControlePatrimonial.Model.Inventario(this.localInventario, this.pessoaLogada));
            }
        }

        private void FechaTelaInvetario()
        {
            // Closing abandons the session without recording and clears the tag memory. Tags that
            // were collected but not stopped through the deactivate button are not recorded.
            ParaLeituraInventario(false);

            //Limpa dados anteriores
            SingletonBaseClass<DOTR900>.Instance().Memory.Clear();
            ColetaInventarioCanvas.Visibility = Visibility.Hidden;
        }
        #endregion

        #region PESSOAL

        private void IniciaLeituraUsuarioTag()
        {
            // Arms a single read whose handler tries to log in whoever carries a known person tag.
            ParaLeitura();
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaUsuarioTag);
            IniciaLeitura(false);
        }

        private void AtualizaUsuarioTag()
        {
            // Keeps waiting on invalid reads; once a tag is valid, the code below proceeds.
            if (!SingletonBaseClass<DOTR900>.Instance().Memory.isLastTagValid)
            {
                return;
            }

            // Scans all tags in memory, not only the last one, and logs in the first known person
            // found. With no match the current login stays as it was, and reading still stops
            // below.
            var pessoas = EncontraPessoasMemoria();
            if (pessoas.Count > 0)
            {
                pessoaLogada = pessoas[0];
                EncontraPessoaLogada();
            }

            ParaLeitura();

            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaUsuarioTag);
        }

        private void EncontraPessoaLogada()
        {
            // A null person means no login, so the menu is locked again through Logout.
            if (pessoaLogada == null)
            {
                Logout();
                return;
            }

            this.UsuarioSelecionadoLbl.Content = pessoaLogada.Name;
            this.UsuarioSelecionadoLbl.UpdateLayout();

            Login();
        }

        /// <summary>
        /// Unlocks the menu only; pessoaLogada must already be set by the caller.
        /// </summary>
        private void Login()
        {
            AlteraVisibilidadeMenu(Visibility.Visible);
            HabilitacaoBotoesMenu(true);
        }

        /// <summary>
        /// Also clears the place, so after a new login a place tag must be read again before
        /// inventory can record.
        /// </summary>
        private void Logout()
        {
            pessoaLogada = null;
            localInventario = null;
            this.UsuarioSelecionadoLbl.Content = string.Empty;
            this.UsuarioSelecionadoLbl.UpdateLayout();
            HabilitacaoBotoesMenu(false);
            AlteraVisibilidadeMenu(Visibility.Hidden);
        }

        /// <summary>
        /// Enables or disables the six menu buttons together. AlteraVisibilidadeMenu below hides or
        /// shows the same set.
        /// </summary>
        private void HabilitacaoBotoesMenu(bool habilita = true)
        {
            this.BensBt.IsEnabled = habilita;
            this.ColetaInventarioBt.IsEnabled = habilita;
            this.MonitoriaBt.IsEnabled = habilita;
            this.LocalBt.IsEnabled = habilita;
            this.MapaBt.IsEnabled = habilita;
            this.LeanBt.IsEnabled = habilita;
        }

        private void AlteraVisibilidadeMenu(Visibility visibilidade = Visibility.Visible)
        {
            this.BensBt.Visibility = visibilidade;
            this.ColetaInventarioBt.Visibility = visibilidade;
            this.MonitoriaBt.Visibility = visibilidade;
            this.LocalBt.Visibility = visibilidade;
            this.MapaBt.Visibility = visibilidade;
            this.LeanBt.Visibility = visibilidade;
        }

        private Pessoa EncontraPessoa(string tagid)
        {
            // Returns the first person with exactly this tag id, or null.
            return pessoas.Find(item => item.Tag.Id == tagid);
        }

        private bool ExistePessoa(string tagid)
        {
            Pessoa pessoa = EncontraPessoa(tagid);
            if (pessoa != null)
            {
                return true;
            }
            return false;
        }
        private List<Pessoa> EncontraPessoas(string tagid)
        {
            // Returns every person with this tag id, or an empty list when none matches.
            return pessoas.FindAll(item => item.Tag.Id == tagid);
        }

        /// <summary>
        /// Keeps the order of Memory.Tags; a person appears once for each matching tag held there.
        /// </summary>
        private List<Pessoa> EncontraPessoasMemoria()
        {
            var pessoasTemp = new List<Pessoa>();
            foreach (RFIDTag tag in SingletonBaseClass<DOTR900>.Instance().Memory.Tags)
            {
                Pessoa pessoa = pessoas.Find(pes => pes.Tag.Id == tag.Id);
                if (pessoa != null)
                {
                    pessoasTemp.Add(pessoa);
                }
            }
            return pessoasTemp;
        }

        private void IniciaLeituraTagPessoa()
        {
            // Same pattern as the asset capture, aimed at the person tag box.
            ParaLeitura();
            BackgroundWhite(PessoaTagTextbox);
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaTagPessoa);
            IniciaLeitura(false);
        }

        /// <summary>
        /// Waits past invalid reads. The first valid tag fills the person tag box, then stops and
        /// detaches the capture.
        /// </summary>
        public void AtualizaTagPessoa()
        {
            if (!SingletonBaseClass<DOTR900>.Instance().Memory.isLastTagValid)
            {
                RegistraEventoLog("AtualizaTextBoxTag - lasttag nula");
                return;
            }

            PessoaTagTextbox.Text = SingletonBaseClass<DOTR900>.Instance().Memory.LastTag.Id;
            PessoaTagTextbox.UpdateLayout();

            ParaLeitura();

            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaTagPessoa);
        }

        private void SalvaPessoa()
        {
            // Saves only when both fields are filled and the tag is not already registered to a
            // person.
            if (!ValidaCamposPessoa())
            {
                return;
            }

            if (ExistePessoa(PessoaTagTextbox.Text))
            {
                MessageBox("Já existe uma pessoa cadastrada com este tag.");
                return;
            }

            try
            {
                pessoas.Add(new Pessoa(PessoaNomeTextbox.Text, PessoaTagTextbox.Text));
            }
            catch (ArgumentOutOfRangeException ex)
            {
                BackgroundRed(LocalLatitudeTextbox);
                BackgroundRed(LocalLongitudeTextbox);
                MessageBox(ex.Message);
                return;
            }

            LimpaCamposPessoa();
        }

        private void LimpaCamposPessoa()
        {
            PessoaNomeTextbox.Text = string.Empty;
            PessoaTagTextbox.Text = string.Empty;
        }

        private bool ValidaCamposPessoa()
        {
            // Checks both fields before returning, so every empty one turns red together.
            bool resultado = true;
            if (PessoaNomeTextbox.Text.Trim().Length == 0)
            {
                BackgroundRed(PessoaNomeTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(PessoaNomeTextbox);
            }

            if (PessoaTagTextbox.Text.Trim().Length == 0)
            {
                BackgroundRed(PessoaTagTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(PessoaTagTextbox);
            }

            return resultado;
        }

        private Pessoa SelecionaPessoaDataGrid(object sender, MouseButtonEventArgs e)
        {
            // Returns null unless the click hit an existing data row.
            if (!TemLinhaSelecionadaDataGrid(sender, e))
            {
                return null;
            }

            return (Pessoa)PessoasGrid.SelectedItem;
        }

        private void RemovePessoa()
        {
            pessoas.Remove((Pessoa)LocaisGrid.SelectedItem);
            // Items.Refresh is needed because the bound list is a plain List<T>.
            PessoasGrid.Items.Refresh();
        }

        private void AbreTelaPessoas()
        {
            // Binds the live list, so later additions appear after Items.Refresh, as
            // PessoaAdicionaBt_MouseUp does.
            PessoasGrid.ItemsSource = pessoas;
            PessoasCanvas.Visibility = Visibility.Visible;
        }

        #endregion

        #region LOCAIS

        private DemoControlePatrimonial.Model.Local EncontraLocal(string tagid)
        {
            // Returns the first place with exactly this tag id, or null. Inventory uses it to turn
            // a read tag into localInventario.
            return locais.Find(item => item.Tag.Id == tagid);
        }

        private bool ExisteLocal(string tagid)
        {
            DemoControlePatrimonial.Model.Local local = EncontraLocal(tagid);
            if (local != null)
            {
                return true;
            }
            return false;
        }

        private List<DemoControlePatrimonial.Model.Local> EncontraLocais(string tagid)
        {
            // Returns every place with this tag id, or an empty list when none matches.
            return locais.FindAll(item => item.Tag.Id == tagid);
        }

        private void IniciaLeituraTagLocal()
        {
            // Same capture pattern as assets and people, aimed at the place tag box.
            ParaLeitura();
            BackgroundWhite(LocalTagTextbox);
            SingletonBaseClass<DOTR900>.Instance().Changed += new DOTR900.ProcessReadEventHandler(AtualizaTagLocal);
            IniciaLeitura(false);
        }

        /// <summary>
        /// Waits past invalid reads. The first valid tag fills the place tag box, then stops and
        /// detaches the capture.
        /// </summary>
        public void AtualizaTagLocal()
        {
            if (!SingletonBaseClass<DOTR900>.Instance().Memory.isLastTagValid)
            {
                RegistraEventoLog("AtualizaTextBoxTag - lasttag nula");
                return;
            }

            LocalTagTextbox.Text = SingletonBaseClass<DOTR900>.Instance().Memory.LastTag.Id;
            LocalTagTextbox.UpdateLayout();

            ParaLeitura();

            SingletonBaseClass<DOTR900>.Instance().Changed -= new DOTR900.ProcessReadEventHandler(AtualizaTagLocal);
        }

        private void SalvaLocal()
        {
            // Validation, then the duplicate-tag check, then coordinate parsing; the place is
            // built only if all three pass.
            if (!ValidaCamposLocal())
            {
                return;
            }

            if (ExisteLocal(LocalTagTextbox.Text))
            {
                MessageBox("Já existe um local cadastrado com este tag.");
                return;
            }

            double latitude = 0;
            double longitude = 0;
            // Validation only checks that the boxes are non-empty. Text such as "abc" passes it
            // but fails here, and the method returns with no highlight and no message.
            if (!double.TryParse(LocalLatitudeTextbox.Text, out latitude) || !double.TryParse(LocalLongitudeTextbox.Text, out longitude))
            {
                return;
            }

            try
            {
                locais.Add(new DemoControlePatrimonial.Model.Local(LocalNomeTextbox.Text, LocalTagTextbox.Text, new PontoMapa(latitude, longitude)));
            }
            catch (ArgumentOutOfRangeException ex)
            {
                BackgroundRed(LocalLatitudeTextbox);
                BackgroundRed(LocalLongitudeTextbox);
                MessageBox(ex.Message);
                return;
            }

            LimpaCamposLocal();
        }

        private void LimpaCamposLocal()
        {
            LocalNomeTextbox.Text = string.Empty;
            LocalTagTextbox.Text = string.Empty;
            LocalLatitudeTextbox.Text = string.Empty;
            LocalLongitudeTextbox.Text = string.Empty;
        }

        private bool ValidaCamposLocal()
        {
            // Checks all four fields before returning, so every empty one is highlighted at once.
            bool resultado = true;
            if (LocalNomeTextbox.Text.Trim().Length == 0)
            {
                BackgroundRed(LocalNomeTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(LocalNomeTextbox);
            }

            if (LocalLatitudeTextbox.Text.Trim().Length == 0)
            {
                BackgroundRed(LocalLatitudeTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(LocalLatitudeTextbox);
            }

            if (LocalLongitudeTextbox.Text.Trim().Length == 0)
            {
                BackgroundRed(LocalLongitudeTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(LocalLongitudeTextbox);
            }

            if (LocalTagTextbox.Text.Trim().Length == 0)
            {
                BackgroundRed(LocalTagTextbox);
                resultado = false;
            }
            else
            {
                BackgroundWhite(LocalTagTextbox);
            }

            return resultado;
        }

        private DemoControlePatrimonial.Model.Local SelecionaLocalDataGrid(object sender, MouseButtonEventArgs e)
        {
            // Returns null unless the click hit an existing data row.
            if (!TemLinhaSelecionadaDataGrid(sender, e))
            {
                return null;
            }

            return (DemoControlePatrimonial.Model.Local)LocaisGrid.SelectedItem;
        }

        private void RemoveLocal()
        {
            locais.Remove((DemoControlePatrimonial.Model.Local)LocaisGrid.SelectedItem);
            // Items.Refresh rereads the plain list bound as ItemsSource.
            LocaisGrid.Items.Refresh();
        }

        private void AbreTelaLocais()
        {
            // Binds the live list; LocalAdicionaBt_MouseUp refreshes the grid after each save.
            LocaisGrid.ItemsSource = locais;
            LocaisCanvas.Visibility = Visibility.Visible;
        }


        #endregion

        #region MONITORIA+MAPA+SUPRIMENTO

        private void AbreTelaPlanta()
        {
            // Hands the current place list to the plant monitor, then shows it.
            planta.DefineLocais(locais);
            planta.Show();
        }

        private void AbreTelaMapa()
        {
            // Hands the current place list to the map window, then shows it.
            mapa.DefineLocais(locais);
            mapa.Show();
        }

        private void AbreTelaSuprimento()
        {
            // Hands the current place list to the supply-chain window, then shows it.
            lean.DefineLocais(locais);
            lean.Show();
        }

        #endregion

        private void MoveTela(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by dragging; WPF only accepts the call while
            // the left mouse button is down.
            this.DragMove();
        }

        #region BENS

        private void BensAdicionaBt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The grid refresh runs even when SalvaBem rejected the input, in which case it just
            // rereads an unchanged list.
            SalvaBem();
            AtualizaGridBens();
        }

        private void BensDescricaoTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            BackgroundWhite(BensDescricaoTextbox);
        }

        private void BensDescricaoTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Trimming on leave means the saved description carries no surrounding spaces.
            BensDescricaoTextbox.Text = BensDescricaoTextbox.Text.Trim();
        }

        private void BensTagTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the tag box itself starts a single-tag capture, so tabbing into the field
            // arms the reader.
            IniciaLeituraTagBem();
        }

        private void BemFecharBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            BensCanvas.Visibility = Visibility.Hidden;
        }

        private void BensLeituraBt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IniciaLeituraTagBem();
        }

        private void BensGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click on an asset row opens that asset's history; clicks on headers, blank space
            // or the new-item row do nothing.
            Bem bem = SelecionaBemDataGrid(sender, e);
            if (bem != null)
            {
                AbreTelaInvetarios(bem.ObtemInventarios());
            }
        }

        private void BensBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AbreTelaBens();
        }

        private void BensGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the selected asset at once, with no confirmation.
            if (e.Key == Key.Delete)
            {
                RemoveBem();
            }
        }

        #endregion

        #region LOCAIS

        private void LocaisFecharBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LocaisCanvas.Visibility = Visibility.Hidden;
        }

        private void LocaisGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            SelecionaLocalDataGrid(sender, e);
        }

        private void LocalNomeTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            BackgroundWhite(LocalNomeTextbox);
        }

        private void LocalNomeTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            LocalNomeTextbox.Text = LocalNomeTextbox.Text.Trim();
        }

        private void LocalTagTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the box arms a single place-tag capture.
            IniciaLeituraTagLocal();
        }

        private void LocalAdicionaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Refreshes the grid after the save attempt, whether or not a place was added.
            SalvaLocal();
            LocaisGrid.Items.Refresh();
        }


        private void LocalLeituraBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IniciaLeituraTagLocal();
        }

        private void LocalBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AbreTelaLocais();
        }

        private void LocalLatitudeTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            BackgroundWhite(LocalLatitudeTextbox);
        }

        private void LocalLongitudeTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            BackgroundWhite(LocalLongitudeTextbox);
        }

        #endregion

        #region COLETA INVENTARIO

        private void ColetaInventarioAtivaAntenaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Starts the two-step collection: read a place tag, then read continuously.
            BuscaLocalInventario();
        }

        private void ColetaInventarioDesativaAntenaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The default argument records the collected tags against the current place and
            // person.
            ParaLeituraInventario();
        }

        /// <summary>
        /// Only shows the overlay; reading starts through the antenna button.
        /// </summary>
        private void ColetaInventarioBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ColetaInventarioCanvas.Visibility = Visibility.Visible;
        }

        private void ColetaInventarioFecharBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            FechaTelaInvetario();
        }

        #endregion

        #region LISTA INVENTARIOS

        private void ListaInventarioFecharBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ListaInventarioCanvas.Visibility = Visibility.Hidden;
        }

        #endregion

        #region PESSSOA

        private void PessoaFecharBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            PessoasCanvas.Visibility = Visibility.Hidden;
        }

        private void PessoasGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            SelecionaPessoaDataGrid(sender, e);
        }

        private void PessoaNomeTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            BackgroundWhite(PessoaNomeTextbox);
        }

        private void PessoaNomeTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            PessoaNomeTextbox.Text = PessoaNomeTextbox.Text.Trim();
        }

        private void PessoaTagTextbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the box arms a single person-tag capture.
            IniciaLeituraTagPessoa();
        }

        private void PessoaAdicionaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            SalvaPessoa();
            PessoasGrid.Items.Refresh();
        }

        private void PessoaLeituraBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IniciaLeituraTagPessoa();
        }

        private void PessoaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AbreTelaPessoas();
        }

        #endregion

        private void UsuarioLoginBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Login is done by reading a person tag; there is no password step.
            IniciaLeituraUsuarioTag();
        }

        #region MAPA+MONITORIA+SUPRIMENTO

        private void MapaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AbreTelaMapa();
        }

        private void LeanBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AbreTelaSuprimento();
        }

        private void MonitoriaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AbreTelaPlanta();
        }

        #endregion

        #region DEBUG

        private void CanExecute_Open(object sender, CanExecuteRoutedEventArgs e)
        {
            // The Open command is always executable; running it shows the debug overlay with the
            // reader's tag memory.
            e.CanExecute = true;
        }

        private void Executed_Open(object sender, ExecutedRoutedEventArgs e)
        {
            AbreDebug();
        }

        private void DebugCanvasFechaBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DebugCanvas.Visibility = Visibility.Hidden;
        }
        #endregion

        #region MESSAGE BOX

        private void MessageBoxCanvasCloseBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MessageBoxCanvas.Visibility = Visibility.Hidden;
        }

        #endregion

        #region MENU


        private void DeviceLedAtivo_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The lit LED closes the device when clicked, and the unlit one reopens it.
            DeviceClose();
        }

        private void DeviceLed_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DeviceOpen();
        }

        private void SairBt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Closing the window raises Closed, so Window_Closed runs after DeviceClose.
            DeviceClose();
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Stops reading before ending the application. Environment.Exit(0) then ends the
            // process with exit code 0, even if windows or foreground threads remain after
            // Shutdown.
            ParaLeitura();
            Application.Current.Shutdown();
            Environment.Exit(0);
        }
        private void MoveBt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.MoveTela(sender, e);
        }
        #endregion

        /// <summary>
        /// Finds the DataGridRow holding the clicked element. A click outside rows, or on the
        /// placeholder row for new items, yields false.
        /// </summary>
        private bool TemLinhaSelecionadaDataGrid(object sender, MouseButtonEventArgs e)
        {
            var data_grid = (DataGrid)sender;
            var dep_obj = e.OriginalSource as DependencyObject;
            var row = ItemsControl.ContainerFromElement(data_grid, dep_obj) as DataGridRow;
            if (row == null || row.IsNewItem)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A member named MessageBox hides System.Windows.MessageBox inside this class, so plain
        /// MessageBox(...) calls here show this in-window overlay.
        /// </summary>
        private void MessageBox(string text)
        {
            MessageTxb.Text = text;
            MessageBoxCanvas.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Seeds sample assets, people and places so the demo works before anything is registered.
        /// </summary>
        private void InserirDados()
        {
            InserirBens();
            InserirPessoas();
            InserirLocais();
        }

        private void InserirBens()
        {
            // Sample records; each tag string is only the key the Find lookups compare against.
            bens.Add(new Bem("Telefone", DateTime.Now, 0, "3000000000000000000000002207"));
            bens.Add(new Bem("Mesa", DateTime.Now, 0, "3000000000000000000000002205"));
        }

        private void InserirPessoas()
        {
            pessoas.Add(new Pessoa("Jose", "3000000000F43474214000000643"));
        }

        private void InserirLocais()
        {
            locais.Add(new DemoControlePatrimonial.Model.Local("EstoqueMateriaPrima", "3000000000000000000000100047", new PontoMapa(-22.9015, -43.1819)));
            locais.Add(new DemoControlePatrimonial.Model.Local("Fabrica", "3000300833B2DDD906C000000000", new PontoMapa(-22.902, -43.1815)));
            locais.Add(new DemoControlePatrimonial.Model.Local("Expedicao", "3000000000F43474213000020143", new PontoMapa(-22.899, -43.179)));
        }

        public void AbreDebug()
        {
            // Binds the debug grid to the reader's tag memory; AtualizaMemoria keeps it refreshed
            // afterwards.
            MemoriaGrid.ItemsSource = SingletonBaseClass<DOTR900>.Instance().Memory.Tags;
            MemoriaGrid.Items.Refresh();
            DebugCanvas.Visibility = Visibility.Visible;
        }

        private void RegistraEventoLog(String texto)
        {
            // Adds a newline before each entry, so entries stack one per line beneath a leading
            // blank line.
            LogTxb.Text += "\n";
            LogTxb.Text += texto;
        }

        private void AtualizaMemoria()
        {
            // Refreshes only; the grid's binding to Memory.Tags is set in AbreDebug.
            MemoriaGrid.Items.Refresh();
        }
    }
}
