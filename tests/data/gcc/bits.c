/* Source of bits.txt:
   arm-none-eabi-gcc -g -gdwarf-4 -O0 -nostdlib -e main -fdebug-prefix-map=$PWD=. bits.c -o bits.elf
   arm-none-eabi-readelf --debug-dump=info bits.elf > bits.txt */
struct bits { unsigned mode : 3; unsigned level : 5; int count; };
struct wrap { struct { int low; }; int tail; };
struct empty { };
struct bits flags;
struct wrap pair;
struct empty none;
int main(void) { return flags.count; }
