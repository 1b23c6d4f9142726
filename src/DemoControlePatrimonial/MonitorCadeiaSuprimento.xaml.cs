/*
 * Shows which supply-chain stages have a tag in range of the reader by making an overlay image
 * visible for each one. The antenna button starts continuous reading on the shared DOTR900
 * singleton and subscribes AcionaLocalCadeia to its TickChanged event. On each tick all overlays
 * are hidden, the tags held in the reader memory are matched against the locais list, the matching
 * stages are shown, and the memory is cleared. The stop and close buttons stop reading and remove
 * the subscription. DefineLocais must be called before reading, because matching uses only that
 * list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DemoControlePatrimonial.Model;
using UR2RFIDMiddleware.Model;

namespace DemoControlePatrimonial
{
   /// <summary>
   /// Interaction logic for MonitorCadeiaSuprimento.xaml
   /// </summary>
   public partial class MonitorCadeiaSuprimento : Window
   {
      /// <summary>
      /// Holds the caller's list itself, since DefineLocais assigns the reference. Each Local's
      /// Tag.Id links a read tag to it, and its Nome chooses the overlay.
      /// </summary>
      private List<DemoControlePatrimonial.Model.Local> locais = new List<DemoControlePatrimonial.Model.Local>();

      public MonitorCadeiaSuprimento()
      {
         InitializeComponent();
      }

      public void DefineLocais(List<DemoControlePatrimonial.Model.Local> lista)
      {
         locais = lista;
      }

      /// <summary>
      /// Clears the memory before reading starts, so tags read in an earlier session do not light a
      /// stage on the first tick.
      /// </summary>
      private void IniciaLeitura(bool continuo=false)
      {
         DeviceAtivo();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StartReading(continuo, true);
      }

      private void ParaLeitura()
      {
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StopReading();
         DeviceInativo();
      }

      private void DeviceAtivo()
      {
         AntenaAtivoBt.Visibility = Visibility.Visible;
      }

      private void DeviceInativo()
      {
         AntenaAtivoBt.Visibility = Visibility.Hidden;
      }

      /// <summary>
      /// Stopping first means a second press of the antenna button does not add AcionaLocalCadeia
      /// to TickChanged twice. Without it, each tick would run the handler once per press.
      /// </summary>
      private void IniciaLeituraInventario()
      {
         ParaLeituraInventario();
         IniciaLeituraPeriodica();
         IniciaLeitura(true);
      }

      private void ParaLeituraInventario()
      {
         ParaLeitura();
         ParaLeituraPeriodica();
      }

      private void IniciaLeituraPeriodica()
      {
         // Must stay paired with the -= in ParaLeituraPeriodica. Every extra += makes the handler
         // run one more time per tick.
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().TickChanged += AcionaLocalCadeia;
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StartTickerChange();
      }

      private void ParaLeituraPeriodica()
      {
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StopTickerChange();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().TickChanged -= AcionaLocalCadeia;
      }

      private void AcionaLocalCadeia()
      {
         // Hides everything first, so a stage whose tag was not read since the last tick goes
         // dark. Each tick then shows only the current reads.
         DesativaTodasAreas();
         
         List<RFIDTag> tags = SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Tags;

         foreach (RFIDTag tag in tags)
         {
            // One tag id can match several Locals, and each of them is lit.
            var items = EncontraLocais(tag.Id);
            if (items != null && items.Count > 0)
            {
               foreach (DemoControlePatrimonial.Model.Local item in items)
               {
                  AtivaItemCadeia(item);
               }
            }
         }

         // Clearing after each pass limits the next tick to fresh reads. For example, a tag read
         // before tick 1 but not again shows at tick 1 and is dark at tick 2.
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
      }

      private List<DemoControlePatrimonial.Model.Local> EncontraLocais(string tagid)
      {
         // Uses exact, case-sensitive string equality. Every Local in the list needs a non-null
         // Tag for this lookup.
         return locais.FindAll(item => item.Tag.Id == tagid);
      }

      private void AtivaItemCadeia(DemoControlePatrimonial.Model.Local local)
      {
         // Nome must equal one of these five literals exactly, or nothing is shown.
         // Dispatcher.Invoke runs the change on the window's thread and waits for it, so this
         // method can be called from another thread.
         switch (local.Nome)
         {
            case "Consumidor":
               {
                  Dispatcher.Invoke(() => AtivaConsumidor());
               }
               break;
            case "Varejo":
               {
                  Dispatcher.Invoke(() => AtivaVarejo());
               }
               break;
            case "ExpedicaoFabrica":
               {
                  Dispatcher.Invoke(() => AtivaExpedicaoFabrica());
               }
               break;
            case "Atacado":
               {
                  Dispatcher.Invoke(() => AtivaAtacado());
               }
               break;
            case "Fabrica":
               {
                  Dispatcher.Invoke(() => AtivaFabrica());
               }
               break;
         }
      }

      private void DesativaTodasAreas()
      {
         Dispatcher.Invoke(() => DesativaFabrica());
         Dispatcher.Invoke(() => DesativaAtacado());
         Dispatcher.Invoke(() => DesativaExpedicaoFabrica());
         Dispatcher.Invoke(() => DesativaVarejo());
         Dispatcher.Invoke(() => DesativaConsumidor());
      }

      /// <summary>
      /// Defaults to Visible, so one-argument calls show the image and the Desativa methods pass
      /// Hidden. Hidden keeps the image's layout space, unlike Collapsed.
      /// </summary>
      private void AtivaDesativaImagem(Image imagem, Visibility visibilidade= Visibility.Visible)
      {
         imagem.Visibility = visibilidade;
      }

      private void AtivaFabrica()
      {
         AtivaDesativaImagem(FabricaAtiva);
      }

      private void DesativaFabrica()
      {
         AtivaDesativaImagem(FabricaAtiva, Visibility.Hidden);

      }
      
      private void AtivaAtacado()
      {
         AtivaDesativaImagem(AtacadoAtivo);
      }

      private void DesativaAtacado()
      {
         AtivaDesativaImagem(AtacadoAtivo, Visibility.Hidden);
      }

      private void AtivaExpedicaoFabrica()
      {
         AtivaDesativaImagem(ExpedicaoFabricaAtivo);
      }

      private void DesativaExpedicaoFabrica()
      {
         AtivaDesativaImagem(ExpedicaoFabricaAtivo, Visibility.Hidden);
      }

      private void AtivaVarejo()
      {
         AtivaDesativaImagem(VarejoAtivo);
      }

      private void DesativaVarejo()
      {
         AtivaDesativaImagem(VarejoAtivo, Visibility.Hidden);
      }

      private void AtivaConsumidor()
      {
         AtivaDesativaImagem(ConsumidorAtivo);
      }

      private void DesativaConsumidor()
      {
         AtivaDesativaImagem(ConsumidorAtivo, Visibility.Hidden);
      }

      #region Métodos de evento dos botões
      private void MoveTela(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         DragMove();
      }

      /// <summary>
      /// Stops reading and unsubscribes, clears memory and overlays, then hides rather than closes
      /// the window. This keeps the instance and its locais for the next time it is shown.
      /// </summary>
      private void FecharBt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         ParaLeituraInventario();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
         DesativaTodasAreas();
         Hide();
      }

      private void AntenaBt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         IniciaLeituraInventario();
      }

      /// <summary>
      /// AntenaAtivoBt is visible only while reading, set by DeviceAtivo and DeviceInativo, so
      /// clicking it acts as the stop half of the toggle.
      /// </summary>
      private void AntenaAtivoBt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         ParaLeituraInventario();
      }

      private void MoveBt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         MoveTela(sender, e);
      }
      #endregion
   }
}
