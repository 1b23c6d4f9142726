/*
 * Shows bus positions as pushpins on a map. The bus button toggles reading on MapaOnibus, and
 * while it is on, a 30-second DispatcherTimer reloads positions using the line filter typed in
 * LinhaTb. Each reload turns the valid entries of mo.Dados into Local objects and redraws one pin
 * per mappable Local, replacing every existing pin. Double-clicking adds a manual pin, and
 * right-clicking redraws from locais, which drops manual pins.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Data.Rio.Prefeitura;
using DemoControlePatrimonial.Model;
using Microsoft.Maps.MapControl.WPF;
using UR2RFIDMiddleware.Model;
using Garvavo.Model.Mapa;

namespace DemoControlePatrimonial
{
   public partial class MonitorMapa : Window
   {
      List<DemoControlePatrimonial.Model.Local> locais = new List<DemoControlePatrimonial.Model.Local>();
      MapaOnibus mo = new MapaOnibus();
      /// <summary>
      /// A DispatcherTimer raises Tick on the UI thread, so the handler can update map controls
      /// directly.
      /// </summary>
      DispatcherTimer dispatcherTimer = new DispatcherTimer();

      public MonitorMapa()
      {
         InitializeComponent();
      }

      public void DefineLocais(List<DemoControlePatrimonial.Model.Local> lista)
      {
         locais = lista;
      }

      private void FecharBt_MouseUp(object sender, MouseButtonEventArgs e)
      {
         SingletonBaseClass<UR2RFIDMiddleware.DOTR900>.Instance().Memory.Clear();
         Hide();
      }

      private void BusBt_MouseUp(object sender, MouseButtonEventArgs e)
      {
         // The return value is taken as the new reading state: true shows the active icon and
         // starts the timer.
         if (mo.AtivaDesativaLeitura())
         {
            BusAtivoBt.Visibility = Visibility.Visible;
            mo.FiltroLinha=LinhaTb.Text;
            IniciaRelogio();
         }
         else
         {
            BusAtivoBt.Visibility = Visibility.Hidden;
            ParaRelogio();
         }
      }

      public void PosicoesOnibus2Locais()
      {
         mo.FiltroLinha = LinhaTb.Text;
         
         // With no data, the previous locais and pins are kept rather than clearing the map.
         if (mo.Dados.Count == 0)
            return;

         // Replaces any list set through DefineLocais. Each bus contributes ORDEM as both the
         // first and second constructor arguments, plus its latitude and longitude cast to double.
         locais = new List<DemoControlePatrimonial.Model.Local>();

         foreach (PosicaoOnibus onibus in mo.Dados)
         {
            if (onibus.souValida())
            {locais.Add(new DemoControlePatrimonial.Model.Local(onibus.ORDEM, onibus.ORDEM,new PontoMapa((double) onibus.LATITUDE, (double) onibus.LONGITUDE)));}
         }
         MarcaLocaisMapa();
      }

      #region Métodos de evento dos botões
      private void MoveTela(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         DragMove();
      }

      private void MoveBt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         MoveTela(sender, e);
      }
      #endregion

      #region Métodos Mapa
      private void MarcaLocaisMapa()
      {
         // Removes every child of the map, including pins added by double-click, so only locais
         // remain.
         myMap.Children.Clear();
         foreach (DemoControlePatrimonial.Model.Local local in locais)
         {
            if (local.souValidoMapa)
            {
               AdicionaPushpins(new Microsoft.Maps.MapControl.WPF.Location(local.PontoMapa.Latitude,
                  local.PontoMapa.Longitude));
            }
         }
      }

      private void AdicionaPushpins(Microsoft.Maps.MapControl.WPF.Location location)
      {
         Pushpin pin = new Pushpin();
         pin.Location = location;
         myMap.Children.Add(pin);
      }

      private void myMap_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         // Marks the event handled so it does not reach the map's own double-click handling.
         e.Handled = true;
         System.Windows.Point mousePosition = e.GetPosition(myMap);
         // Converts the point relative to the map into a geographic location for the pin.
         Microsoft.Maps.MapControl.WPF.Location pinLocation = myMap.ViewportPointToLocation(mousePosition);
         AdicionaPushpins(pinLocation);
      }

      private void myMap_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
      {
         MarcaLocaisMapa();
      }
      #endregion

      private void BusReleituraBt_MouseUp(object sender, MouseButtonEventArgs e)
      {
         PosicoesOnibus2Locais();
      }

      private void IniciaRelogio()
      {
         // Each call adds eventoRelogio once more, and ParaRelogio removes it, so starts and stops
         // must alternate to keep a single handler. The first reload happens only after 30
         // seconds, not immediately.
         dispatcherTimer.Tick += eventoRelogio; 
         dispatcherTimer.Interval = new TimeSpan(0, 0, 30);
         dispatcherTimer.Start();
      }


      private void ParaRelogio()
      {
         dispatcherTimer.Stop();
         dispatcherTimer.Tick -= eventoRelogio;
      }

      private void eventoRelogio(object sender, EventArgs e)
      {
         PosicoesOnibus2Locais();
      }
   }
}
