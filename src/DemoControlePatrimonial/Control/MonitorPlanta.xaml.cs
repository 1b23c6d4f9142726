/*
 * Lights up, on a floor-plan window, the areas where an RFID tag has just been read, by showing or
 * hiding one "active" image per named area. The antenna button starts the reader singleton: the
 * window subscribes to its TickChanged, starts its ticker, clears its tag memory and starts
 * reading. Each tick hides every area image, then shows the image of each location whose tag id
 * matches a tag in memory, and then empties memory. The location list comes from DefineLocais and
 * must be set before reading, or nothing lights. Closing stops reading, clears memory, hides the
 * areas and hides the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UR2RFIDMiddleware.Model;

namespace DemoControlePatrimonial.Control
{
   // here, before DemoControlePatrimonial's older Local and MapItem
   using DemoControlePatrimonial.Model;

   /// <summary>
   /// Interaction logic for MonitorPlanta.xaml
   /// </summary>
   public partial class MonitorPlanta : Window
   {
      private List<Local> locais = new List<Local>();

      public MonitorPlanta()
      {
         InitializeComponent();
      }

      public void DefineLocais(List<Local> lista)
      {
         // Stores the caller's list itself, so later changes to that list affect which tags match.
         locais = lista;
      }

      private void IniciaLeitura()
      {
         // Stopping first removes any earlier subscription. Without it, a second click on the
         // antenna button would add the handler twice, and it would run twice per tick.
         ParaLeitura();
         AntenaAtivoBt.Visibility = Visibility.Visible;
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().TickChanged += AcionaAreasPlanta;
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StartTickerChange();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StartReading(true, true);
      }

      private void ParaLeitura()
      {
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StopReading();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().StopTickerChange();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().TickChanged -= AcionaAreasPlanta;
         AntenaAtivoBt.Visibility = Visibility.Hidden;
      }

      private void AcionaAreasPlanta()
      {
         DesativaTodasAreas();

         foreach (RFIDTag tag in SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Tags)
         {
            // Several locations may share one tag id, and each of them lights its own area.
            foreach (Local local in locais.FindAll(item => item.Tag.Id == tag.Id))
            {
               Image imagem = ImagemAreaAtiva(local.Nome);
               // A location name outside the five known areas gives null and is skipped.
               if (imagem != null)
               {
                  imagem.Visibility = Visibility.Visible;
               }
            }
         }

         // Memory is emptied each tick, so a tag that is not read again before the next tick turns
         // its area off.
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
      }

      private void DesativaTodasAreas()
      {
         foreach (string area in new[] { MapItem.EstoqueMateriaPrima, MapItem.Laboratorio, MapItem.Fabrica, MapItem.Envase, MapItem.Expedicao })
         {
            // All five constants hit a case in ImagemAreaAtiva, so the result is never null here.
            ImagemAreaAtiva(area).Visibility = Visibility.Hidden;
         }
      }

      private Image ImagemAreaAtiva(string area)
      {
         switch (area)
         {
            case MapItem.EstoqueMateriaPrima:
               return EstoqueMateriaPrimaAtivo;
            case MapItem.Laboratorio:
               return LaboratorioAtivo;
            case MapItem.Fabrica:
               return FabricaAtivo;
            case MapItem.Envase:
               return EnvaseAtivo;
            case MapItem.Expedicao:
               return ExpedicaoAtivo;
            default:
               return null;
         }
      }

      #region Métodos de evento dos botões
      private void FecharBt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         ParaLeitura();
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
         DesativaTodasAreas();
         Hide();
      }

      private void AntenaBt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         IniciaLeitura();
      }

      private void AntenaAtivoBt_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         ParaLeitura();
      }

      private void MoveBt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         // DragMove needs the left button held down, which is why it runs on MouseLeftButtonDown
         // and not on MouseUp.
         DragMove();
      }
      #endregion
   }
}
