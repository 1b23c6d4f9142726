/*
 * Checks the validity rules of the model classes: each needs a non-empty name or description and a
 * valid tag, Local also needs a map point, and Inventario copies the names of its Local and
 * Pessoa.
 */
using System;
using DemoControlePatrimonial.Model;
using Garvavo.Model.Mapa;
using Xunit;

namespace DemoControlePatrimonial.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// A tag id the tests expect to count as valid; "TAG-07" is the id they expect to fail.
        /// </summary>
        private const string TagValida = "3000000000F43474214000000643";

        [Fact]
        public void Bem_souValido_ExigeDescricaoETagValida()
        {
            Assert.True(new Bem("Telefone", DateTime.Now, 0, TagValida).souValido);
            Assert.False(new Bem("", DateTime.Now, 0, TagValida).souValido);
            Assert.False(new Bem("Telefone", DateTime.Now, 0, "TAG-07").souValido);
            // The initializer sets Tag to null after the constructor has filled its Id, so this
            // reaches the null-tag branch instead of failing in the constructor.
            Assert.False(new Bem("Telefone", DateTime.Now, 0, TagValida) { Tag = null }.souValido);
        }

        [Fact]
        public void Pessoa_souValida_ExigeNomeETagValida()
        {
            Assert.True(new Pessoa("Jose", TagValida).souValida);
            Assert.False(new Pessoa("", TagValida).souValida);
            Assert.False(new Pessoa("Jose", "TAG-07").souValida);
            Assert.False(new Pessoa("Jose", TagValida) { Tag = null }.souValida);
        }

        [Fact]
        public void Local_NomeAparado_souValidoExigeNomeETagValida()
        {
            var local = new Local("  Fabrica ", TagValida);
            Assert.Equal("Fabrica", local.Nome);
            Assert.True(local.souValido);
            // Only spaces: the test expects trimming to leave an empty name, so the place is
            // invalid.
            Assert.False(new Local("   ", TagValida).souValido);
            Assert.False(new Local("Fabrica", "TAG-07").souValido);
            Assert.False(new Local("Fabrica", TagValida) { Tag = null }.souValido);
        }

        [Fact]
        public void Local_souValidoMapa_ExigeLocalValidoEPonto()
        {
            // Both coordinates are within range, so the PontoMapa constructor does not throw.
            Assert.True(new Local("Fabrica", TagValida, new PontoMapa(-22.902, -43.1815)).souValidoMapa);
            Assert.False(new Local("Fabrica", TagValida, null).souValidoMapa);
            Assert.False(new Local("Fabrica", "TAG-07", new PontoMapa(-22.902, -43.1815)).souValidoMapa);
        }

        [Fact]
        public void Inventario_RegistraLocalEPessoa_VazioSemEles()
        {
            var inventario = new Inventario(new Local("Expedicao", TagValida), new Pessoa("Jose", TagValida));
            Assert.Equal("Expedicao", inventario.localRegistro);
            Assert.Equal("Jose", inventario.registradoPor);
            // A default Inventario is expected to give empty strings, not null.
            Assert.Equal(string.Empty, new Inventario().localRegistro);
            Assert.Equal(string.Empty, new Inventario().registradoPor);
        }
    }
}
