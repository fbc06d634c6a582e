/*
 * xUnit facts that check both ciphers on fixed Russian phrases. They cover case and punctuation
 * pass-through, round trips, reduction of a large key and filtering of key characters.
 */
using System;
using Xunit;

namespace WpfApp1
{
    /// <summary>
    /// One more part of MainWindow, beside the linked MainWindow.Algorithms.cs, so the facts call
    /// the cipher methods that the click handlers call.
    /// </summary>
    public partial class MainWindow
    {
        #region Шифр децимации

        [Fact]
        public void Decimation_encrypt_keeps_case_and_other_characters()
        {
            // Key 2 doubles each index mod 33: П 16→32 Я, р 17→1 б; the comma, space and
            // exclamation mark stay.
            Assert.Equal("Ябсдйе, Щсб!", EncryptText("Привет, Мир!", 2));
        }

        [Fact]
        public void Decimation_decrypt_restores_text_and_the_key_rules_hold()
        {
            Assert.Equal("Привет, Мир!", DecryptText("Ябсдйе, Щсб!", 2));
            Assert.Equal(3, GCD(12, 33));
            Assert.Equal(17, ModInverse(2, 33));
            // 3 divides 33, so no inverse exists and ModInverse throws.
            Assert.Throws<Exception>(() => ModInverse(3, 33));
        }

        [Fact]
        public void Decimation_large_key_encrypts_as_its_remainder_and_decrypts_back()
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            // 100000001 % 33 = 2, since 33 × 3030303 = 99999999, so the output must match key 2.
            string encrypted = EncryptText(alphabet, 100000001);
            Assert.Equal(EncryptText(alphabet, 2), encrypted);
            Assert.Equal(alphabet, DecryptText(encrypted, 100000001));
        }

        #endregion

        #region Шифр Виженера с самогенерирующимся ключом

        [Fact]
        public void Vigenere_encrypt_uses_only_russian_letters_of_key_and_text()
        {
            // The spaces, hyphen and digit are filtered out, so both keys reduce to КЛЮЧ.
            Assert.Equal("Ъьжщфг, хкх!", EncryptText_Vigenere("Привет, мир!", "к л-ю ч1"));
            Assert.Equal("Ъьжщфг, хкх!", EncryptText_Vigenere("Привет, мир!", "КЛЮЧ"));
        }

        [Fact]
        public void Vigenere_decrypt_round_trips_with_and_without_a_primer()
        {
            Assert.Equal("Привет, мир!", DecryptText_Vigenere("Ъьжщфг, хкх!", "КЛЮЧ"));
            // abc has no Russian letters, so the primer is empty and decryption takes the
            // inverse-of-2 branch.
            Assert.Equal("Привет, мир!", DecryptText_Vigenere(EncryptText_Vigenere("Привет, мир!", "abc"), "abc"));
        }

        #endregion
    }
}
